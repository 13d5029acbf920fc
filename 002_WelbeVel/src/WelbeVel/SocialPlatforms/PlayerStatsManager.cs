
namespace WelbeVel.SocialPlatforms
{
    /// <summary>
    /// Counts the player's statistics (ships destroyed, cannons fired, play time...), each under
    /// its name. The counts are kept in SecurePlayerPrefs as longs under "PlayerStat_" + name, so
    /// they travel with the save.
    /// </summary>
    public class PlayerStatsManager : Singleton<PlayerStatsManager>
    {
        private const string KeyPrefix = "PlayerStat_";

        /// <summary>
        /// The count of stat, or 0 when it was never incremented.
        /// </summary>
        public long GetStat(string stat)
        {
            SecurePlayerPrefs.SaveData data = SecurePlayerPrefs.GetSaveData();
            long value;
            if (data != null && data.LongValues != null && data.LongValues.TryGetValue(KeyPrefix + stat, out value))
                return value;
            return 0;
        }

        public void IncrementStat(string stat, long amount = 1)
        {
            SecurePlayerPrefs.SetLong(KeyPrefix + stat, GetStat(stat) + amount);
        }
    }
}
