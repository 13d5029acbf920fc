/*
 * A daily reward that pays hard currency. It rolls an amount from AmountMinMax when the reward is
 * generated, and adds that stored amount to the account when it is claimed.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public class MoneyReward : RewardBase
    {
        /// <summary>
        /// The displayed name is the localized text for the term stored in _name.
        /// </summary>
        public override string Name => ScriptLocalization.Get(_name);

        public override Sprite Icon => _icon;
        public override float ImageScale => 0.6f;

        [SerializeField] protected Sprite _icon;
        [Header("Amount")]
        public RewardType RewardType;
        public MinMaxInt AmountMinMax;


        [Header("Gem Reward")]
        [SerializeField]
        [TermsPopup]
        protected string _name = "Header/Gold";


        public override bool CanGenerateRewards()
        {
            return true;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // The gain uses the amount saved when the reward was generated, not a new roll. The
            // callback fires one second later through a DOTween delayed call.
            Account.Instance.HardCurrencyProperty.AddCurrency(data.ItemAmount, UIWorldPos);
            DOVirtual.DelayedCall(1, callBack.Invoke);
        }

        public override GeneratedRewardSaveData GenerateRewards(RewardsDayTimeSaveData timeSaveData)
        {
            return new GeneratedRewardSaveData()
            {
                id = id,
                ItemAmount = GenerateRewardAmount(AmountMinMax, RewardType, timeSaveData)
            };
        }
    }
}
