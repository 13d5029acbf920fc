namespace WelbeVel.Pirates.Enums
{
    /// <summary>
    /// Specifies the current state of the objective.
    /// </summary>
    public enum ObjectiveStatus
    {
        /// <summary>
        /// The target of the objective has not been completed.
        /// </summary>
        Uncompleted,

        /// <summary>
        /// The target of the objective has been complated.
        /// </summary>
        Completed,

        /// <summary>
        /// The target of the objective has been failed.
        /// </summary>
        Failed
    }
}
