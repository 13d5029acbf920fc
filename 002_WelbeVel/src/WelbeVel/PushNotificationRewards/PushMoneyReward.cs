/*
 * Grants gold through the account's hard currency. The display uses a fixed localized name, a
 * sprite and a 0.6 scale. Claiming adds the parsed amount at the given UI position and calls
 * onComplete one second later.
 */
using I2.Loc;
using UnityEngine;
using DG.Tweening;

namespace WelbeVel.PushNotificationRewards
{
    public class PushMoneyReward : PushReward
    {
        [SerializeField]
        protected Sprite _sprite;
        [SerializeField, TermsPopup]
        protected string _name = "Header/Gold";

        public override string Key
        {
            get
            {
                return "Gold";
            }
        }

        public override string Name
        {
            get
            {
                return ScriptLocalization.Get(_name);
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

        public override void ClaimReward(Vector3 UILocation, string value, string key = "", System.Action onComplete = null)
        {
            int amount = 0;
            // Unparsable text grants 500; parsed values, including zero or negatives, are added
            // unchanged.
            if (!int.TryParse(value, out amount))
            {
                amount = 500;
            }

            Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(amount, UILocation);
            if (onComplete != null)
            {
                // The delay runs in unscaled time, so it completes even when Time.timeScale is 0.
                DOVirtual.DelayedCall(1f, new TweenCallback(onComplete), true).SetUpdate(true);
            }
        }
    }
}
