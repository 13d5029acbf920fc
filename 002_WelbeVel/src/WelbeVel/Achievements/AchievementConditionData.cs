using UnityEngine;
using WelbeVel.Quests;

namespace WelbeVel.Achievements
{
    /// <summary>
    /// One tier of an achievement: its target (set by each subclass), the description shown for it,
    /// the rewards it pays and the condition that tracks it.
    /// </summary>
    [System.Serializable]
    public abstract class AchievementConditionData : ScriptableObject
    {
        [Header("Rewards")]
        public QuestReward[] Rewards;

        public virtual string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A new, unsaved condition of the kind that tracks this tier.
        /// </summary>
        public abstract AchievementCondition GetNewAchievementCondition();
    }
}
