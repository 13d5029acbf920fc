/*
 * Defines a quest reward asset that grants the premium currency held by the singleton Account. The
 * parameterless claim forwards the configured amount to the overload. That overload adds the
 * currency, passing the UI position along, then schedules the completion callback one second later
 * on unscaled time. The asset reports a fixed 0.6 image scale alongside its icon, name and amount.
 */
using DG.Tweening;
using Firebase.Analytics;
using I2.Loc;
using System;
using UnityEngine;

namespace WelbeVel.Quests
{
    [Serializable]
    [CreateAssetMenu(fileName = "Gem Reward", menuName = "Warships/Rewards/Gem Reward")]
    public class GemReward : QuestReward
    {
        [SerializeField]
        protected Sprite _sprite;
        [TermsPopup]
        [SerializeField]
        protected string _name = "GemMine/Gems";
        [SerializeField]
        protected int _amount = 1;

        public override string Key
        {
            get
            {
                return "Gem";
            }
        }

        public override string Name
        {
            get
            {
                return ScriptLocalization.Get(_name);
            }
        }

        public override string Amount
        {
            get
            {
                return _amount.ToString();
            }
        }

        public override Sprite Icon
        {
            get
            {
                return _sprite;
            }
        }

        public override float ImageScale
        {
            get
            {
                return 0.6f;
            }
        }

        public override void ClaimReward(Vector3 UILocation, Action onComplete = null)
        {
            // The empty key is never read by the overload below.
            ClaimReward(UILocation, _amount, string.Empty, onComplete);
        }

        public override void ClaimReward(Vector3 UILocation, int amount, string key = "", Action onComplete = null)
        {
            // The amount parameter, not _amount, decides how many gems are added, so callers of
            // this overload can override the asset's configured value.
            Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(amount, UILocation);
            if (onComplete != null)
            {
                // The delay is one second, twice the daily spin reward's half-second delay.
                DG.Tweening.DOVirtual.DelayedCall(1f, onComplete.Invoke, true).SetUpdate(true);
            }
        }
    }
}
