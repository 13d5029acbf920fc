namespace WelbeVel.Pirates.Enums
{
    /// <summary>
    /// Specifies the state the quest is currently in.
    /// </summary>
    public enum QuestStatus
    {
        /// <summary>
        /// The quest is not available to be assigned.
        /// </summary>
        Unavailable,

        /// <summary>
        /// The quest is available to be assigned.
        /// </summary>
        Available,

        /// <summary>
        /// The state of the objectives are uncompleted.
        /// </summary>
        Uncompleted,

        /// <summary>
        /// The state of the objectives are completed.
        /// </summary>
        Completed,

        /// <summary>
        /// All of the objectives have been failed.
        /// </summary>
        Failed
    }
}
