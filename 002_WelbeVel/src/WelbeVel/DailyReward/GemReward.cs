/*
 * Defines a daily reward that grants premium currency. Generation stores an amount drawn by
 * GenerateRewardAmount from AmountMinMax and RewardType, and claiming adds that stored amount.
 */
using System;
using UnityEngine;
using WelbeVel.Quests;
using WelbeVel.Tools;
using WelbeVel.UI;
using WelbeVel.TimeTools;
using I2.Loc;
using DG.Tweening;

namespace WelbeVel.DailyReward
{
    public class GemReward : RewardBase
    {
        [SerializeField]
        protected Sprite _icon;
        [Header("Amount")]
        public RewardType RewardType;
        public MinMaxInt AmountMinMax;

        [Header("Gem Reward")]
        [SerializeField, TermsPopup]
        protected string _name = "GemMine/Gems";

        /// <summary>
        /// Looks up the localized text for the _name term on each read.
        /// </summary>
        public override string Name { get { return ScriptLocalization.Get(_name); } }
        public override Sprite Icon { get { return _icon; } }


        public override bool CanGenerateRewards()
        {
            return true;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // Adds the stored amount, using the UI position passed in for the currency effect, and
            // then runs callBack one second later.
            Account.Instance.IapCurrencyProperty.AddCurrency(data.ItemAmount, UIWorldPos);
            DOVirtual.DelayedCall(1f, callBack.Invoke);
        }

        public override GeneratedRewardSaveData GenerateRewards(RewardsDayTimeSaveData timeSaveData)
        {
            return new GeneratedRewardSaveData()
            {
                id = id,
                ItemAmount = GenerateRewardAmount(AmountMinMax, RewardType, timeSaveData),
            };
        }
    }
}
