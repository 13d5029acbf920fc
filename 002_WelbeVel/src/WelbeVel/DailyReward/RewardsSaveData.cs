using System;

namespace WelbeVel.DailyReward
{
    /// <summary>
    /// The saved state of both daily reward tracks, the free one and the premium one.
    /// </summary>
    [Serializable]
    public class RewardsSaveData
    {
        public RewardsDayTimeSaveData NormalReward = new RewardsDayTimeSaveData();
        public RewardsDayTimeSaveData PremiumReward = new RewardsDayTimeSaveData();
    }
}
