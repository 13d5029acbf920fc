namespace WelbeVel.DailyReward
{
    /// <summary>
    /// What one item of the daily reward list shows: its day label, the reward asset and the
    /// generated data behind it, and the UI that collects it.
    /// </summary>
    public class DailyRewardScrollItemData
    {
        public int Day;
        public bool IsPremium;
        public RewardBase Reward;
        public GeneratedRewardSaveData SaveData;
        public DailyRewardsUI DailyRewardsUI;
        public float UnlockDelay;
        public bool PlayGlowEffect;
    }
}
