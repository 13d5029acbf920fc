using System;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.GemMine
{
    /// <summary>
    /// Base for gem mine rewards. The id is saved in the generated data, so it should be unique
    /// across reward assets. A reward may carry gold, which ClaimGoldReward pays out.
    /// </summary>
    public abstract class GemMineRewardBase : ScriptableObject
    {
        [SerializeField]
        [UniqueIdentifier]
        protected string _id;

        public virtual string id => _id;

        public virtual Sprite Icon => null;
        public virtual string Name => string.Empty;

        public virtual string GetItemAmount(GeneratedRewardSaveData data)
        {
            return data.ItemAmount.ToString();
        }

        public abstract bool CanGenerateRewards();
        public abstract GeneratedRewardSaveData GenerateRewards();
        public abstract void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack);

        /// <summary>
        /// Adds the data's gold to the player's gold, shown flying from UIWorldPos. No gold, no
        /// payment.
        /// </summary>
        protected virtual void ClaimGoldReward(GeneratedRewardSaveData data, Vector3 UIWorldPos)
        {
            if (data.GoldAmount > 0)
            {
                Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(data.GoldAmount, UIWorldPos);
            }
        }
    }
}
