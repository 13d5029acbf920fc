// Stand-in for Google Play Games' GooglePlayGames.BasicApi enums and PlayerStats: status codes, data sources, leaderboard query options (the time span is UnityEngine.SocialPlatforms.LeaderboardTimeSpan).
namespace GooglePlayGames.BasicApi
{
    /// <summary>Call results.</summary>
    public enum CommonStatusCodes
    {
        Success = 0,
        SignInRequired = 4
    }

    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

    public enum LeaderboardStart
    {
        PlayerCentered
    }

    public enum LeaderboardCollection
    {
        Public,
        Social
    }

    /// <summary>
    /// Statistics about the signed-in player, from what this machine recorded: the days since the
    /// previous sign-in. Nothing records spending, so SpendPercentile is unset (-1).
    /// </summary>
    public partial class PlayerStats
    {
        public const float UnsetValue = -1f;

        internal PlayerStats(int daysSinceLastPlayed)
        {
            DaysSinceLastPlayed = daysSinceLastPlayed;
            SpendPercentile = UnsetValue;
        }

        /// <summary>-1 when no earlier sign-in is recorded.</summary>
        public int DaysSinceLastPlayed { get; private set; }

        public float SpendPercentile { get; private set; }

        public bool HasDaysSinceLastPlayed()
        {
            return DaysSinceLastPlayed != (int)UnsetValue;
        }
    }
}
