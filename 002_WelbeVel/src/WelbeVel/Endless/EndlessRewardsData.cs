using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Quests;

namespace WelbeVel.Endless
{
    /// <summary>
    /// Endless mode's reward track: one reward per five waves in the first cycle (Rewards), then
    /// in later cycles the repeating normal and special (every twentieth wave) rewards.
    /// </summary>
    [CreateAssetMenu(fileName = "EndlessRewardsData", menuName = "WelbeVel/EndlessRewardsData")]
    public class EndlessRewardsData : ScriptableObject
    {
        public List<QuestReward> Rewards = new List<QuestReward>();
        public List<QuestReward> InfiniteNormalRewards = new List<QuestReward>();
        public List<QuestReward> InfiniteSpecialRewards = new List<QuestReward>();

        public QuestReward GetReward(int index)
        {
            return Rewards[index];
        }

        /// <summary>
        /// The index wraps round the list; null when it is empty.
        /// </summary>
        public QuestReward GetInfiniteNormalReward(int index)
        {
            return GetWrapped(InfiniteNormalRewards, index);
        }

        public QuestReward GetInfiniteSpecialReward(int index)
        {
            return GetWrapped(InfiniteSpecialRewards, index);
        }

        protected static QuestReward GetWrapped(List<QuestReward> rewards, int index)
        {
            if (rewards == null || rewards.Count == 0)
                return null;
            int i = index % rewards.Count;
            if (i < 0) i += rewards.Count;
            return rewards[i];
        }
    }
}
