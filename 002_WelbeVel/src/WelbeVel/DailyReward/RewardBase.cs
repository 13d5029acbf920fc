/*
 * Base asset for daily rewards. Subclasses say whether they can generate a reward, build a saved
 * GeneratedRewardSaveData and claim it. The base supplies default display getters and an amount
 * roller that subclasses share.
 */
using System;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public enum RewardType
    {
        Random,
        SecondTimeToMax
    }

    public abstract class RewardBase : ScriptableObject
    {
        public virtual string id => _id;

        [SerializeField]
        public virtual float ImageScale => 1f;

        [SerializeField]
        [UniqueIdentifier]
        protected string _id;
        
        public virtual Sprite Icon => null;
        public virtual string Name => string.Empty;

        /// <summary>
        /// These defaults read only ItemAmount from the data. Icon and name come from the fixed
        /// properties unless a subclass overrides them.
        /// </summary>
        public virtual string GetItemAmount(GeneratedRewardSaveData data)
        {
            return data.ItemAmount.ToString();
        }

        public virtual Sprite GetIcon(GeneratedRewardSaveData data)
        {
            return Icon;
        }

        public virtual string GetName(GeneratedRewardSaveData data)
        {
            return Name;
        }

        public abstract bool CanGenerateRewards();
        public abstract GeneratedRewardSaveData GenerateRewards(RewardsDayTimeSaveData timeSaveData);
        public abstract void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callback);

        protected virtual int GenerateRewardAmount(MinMaxInt amount, RewardType rewardType, RewardsDayTimeSaveData timeSaveData)
        {
            int result;
            switch (rewardType)
            {
                case RewardType.Random:
                    // The int overload of Range excludes Max, so Min 10 and Max 20 yields a value
                    // from 10 to 19.
                    result = UnityEngine.Random.Range(amount.Min, amount.Max);
                    break;
                case RewardType.SecondTimeToMax:
                    // A true MaxReward flag in the day's time data selects Max; otherwise Min is
                    // used.
                    result = timeSaveData.MaxReward ? amount.Max : amount.Min;
                    break;
                default:
                    result = 0;
                    break;
            }

            return result;
        }
    }
}
