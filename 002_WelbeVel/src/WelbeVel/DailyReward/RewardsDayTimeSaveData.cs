using System;
using System.Collections.Generic;

namespace WelbeVel.DailyReward
{
    /// <summary>
    /// One reward track's progress: the current batch of generated rewards, the day the batch
    /// starts at, the earliest UTC tick of the next unlock, and whether rewards roll their max
    /// amount (RewardType.SecondTimeToMax).
    /// </summary>
    [Serializable]
    public class RewardsDayTimeSaveData
    {
        public List<GeneratedRewardSaveData> GenerateRewards;
        public int Day;
        public long LastUnlockTime;
        public bool MaxReward;
    }
}
