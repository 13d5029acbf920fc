using System;
using WelbeVel.DailyReward;

namespace WelbeVel
{
    /// <summary>
    /// One generated reward as saved: which reward asset made it (id), the amount it rolled
    /// (ItemAmount; an index into ProductId for IAP rewards), the gold that comes with it, its
    /// priority and, on the daily reward track, its state.
    /// </summary>
    [Serializable]
    public class GeneratedRewardSaveData
    {
        public string id;
        public int ItemAmount;
        public int GoldAmount;
        public int RewardPriority;
        public RewardState State = RewardState.Locked;
    }
}
