/*
 * AchievementData is a Unity asset that holds one achievement's localized title term, id, remote
 * config keys and an ordered array of per-level condition data. Each level lookup clamps the
 * requested level into the array's range, so every level above the last reuses the final entry.
 * The condition classes in this folder call these lookups with their CurrentStar to read targets,
 * descriptions and rewards.
 */
namespace WelbeVel.Achievements
{
    using UnityEngine;
    using System;
    using WelbeVel.Quests;
    using I2.Loc;
    using WelbeVel.RemoteConfig;

    [Serializable]
    [CreateAssetMenu(fileName = "AchievementData", menuName = "Warships/Achievement Data", order = 1)]
    public class AchievementData : ScriptableObject
    {

        /// <summary>
        /// This is a localization term key, not display text. Title resolves it on every read.
        /// </summary>
        [SerializeField]
        [TermsPopup]
        protected string _title;

        [SerializeField]
        protected string _achievementId;

        [RemoteConfigKey]
        public string[] RemoteConfigKey;

        [SerializeField]
        AchievementConditionData[] _achievementConditionData;

        /// <summary>
        /// This is a public flag that defaults to true, and nothing in this class reads it.
        /// </summary>
        public bool CanBeRandomized = true;

        public virtual string Title
        {
            get
            {
                return ScriptLocalization.Get(_title);
            }
        }

        public string AchievementId
        {
            get
            {
                return _achievementId;
            }
        }

        public AchievementConditionData[] AchievementConditionData
        {
            get
            {
                return _achievementConditionData;
            }
        }

        /// <summary>
        /// The level is clamped into the array's range: with 3 entries, level 5 reads index 2 and
        /// level -1 reads index 0. An empty array returns null instead of throwing.
        /// </summary>
        public AchievementConditionData GetAchievementCondition(int level)
        {
            if(_achievementConditionData.Length == 0)
            {
                return null;
            }

            return _achievementConditionData[Mathf.Clamp(level, 0, _achievementConditionData.Length - 1)];
        }

        /// <summary>
        /// Each call asks the tier's data for a new runtime condition object. It uses the same
        /// clamping and the same null result for an empty array.
        /// </summary>
        public AchievementCondition GetNewAchievementCondition(int level)
        {
            if (_achievementConditionData.Length == 0)
            {
                return null;
            }

            return _achievementConditionData[Mathf.Clamp(level, 0, _achievementConditionData.Length - 1)].GetNewAchievementCondition();
        }

        public QuestReward[] GetRewards(int level)
        {
            if (_achievementConditionData.Length == 0)
            {
                return null;
            }

            return _achievementConditionData[Mathf.Clamp(level, 0, _achievementConditionData.Length - 1)].Rewards;
        }

        /// <summary>
        /// An empty array gives string.Empty, not null, so callers that chain Replace on the result
        /// still work.
        /// </summary>
        public string GetDescription(int level)
        {
            if(_achievementConditionData.Length == 0)
            {
                return string.Empty;
            }
            return _achievementConditionData[Mathf.Clamp(level, 0, _achievementConditionData.Length - 1)].Description;
        }
    }
}
