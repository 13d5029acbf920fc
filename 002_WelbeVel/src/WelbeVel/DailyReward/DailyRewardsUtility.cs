using System.Collections.Generic;

namespace WelbeVel.DailyReward
{
    public static class DailyRewardsUtility
    {
        /// <summary>
        /// The reward asset whose id the generated data was made from, or null when no asset in
        /// the list has that id.
        /// </summary>
        public static RewardBase GetReward(List<RewardBase> rewards, GeneratedRewardSaveData data)
        {
            if (rewards == null || data == null)
                return null;

            return rewards.Find(x => x != null && x.id == data.id);
        }
    }
}
