namespace WelbeVel.Quests
{
    /// <summary>
    /// Specifies the difficult of the quest.
    /// </summary>
    public enum Difficulty
    {
        /// <summary>
        /// Nothing set.
        /// </summary>
        None,

        /// <summary>
        /// Easy quest.
        /// </summary>
        Easy,

        /// <summary>
        /// Medium quest.
        /// </summary>
        Medium,

        /// <summary>
        /// Hard quest.
        /// </summary>
        Hard
    }
}
