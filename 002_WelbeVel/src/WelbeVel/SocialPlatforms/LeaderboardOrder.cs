namespace WelbeVel.SocialPlatforms
{
    /// <summary>
    /// Specifies the save order for the TopEntryCount in the leaderboard.
    /// </summary>
    public enum LeaderboardOrder
    {
        /// <summary>
        /// The order is from high to low score.
        /// </summary>
        HigherIsBetter,

        /// <summary>
        /// The order is from low to high score.
        /// </summary>
        LowerIsBetter
    }
}
