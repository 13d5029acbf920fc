namespace WelbeVel.Quests
{
    /// <summary>
    /// This punlic enum holds the different relations a faction might have to one another.
    /// </summary>
    public enum RelationType
    {
        /// <summary>
        /// At war with another faction.
        /// </summary>
        AtWarWith,

        /// <summary>
        /// Hostile with another faction.
        /// </summary>
        HostileTo,

        /// <summary>
        /// Neutral with another faction.
        /// </summary>
        NeutralWith,

        /// <summary>
        /// Collaberating with another faction.
        /// </summary>
        CollaberatingWith,

        /// <summary>
        /// Friends with another faction.
        /// </summary>
        FriendsWith
    }
}
