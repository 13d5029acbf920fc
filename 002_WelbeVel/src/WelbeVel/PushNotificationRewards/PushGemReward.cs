/*
 * Grants gems through the account's IAP currency. The display uses a fixed localized name, a
 * sprite and a 0.6 scale. Claiming adds the parsed amount at the given UI position and calls
 * onComplete one second later.
 */
using I2.Loc;
using UnityEngine;
using DG.Tweening;

namespace WelbeVel.PushNotificationRewards
{
    public class PushGemReward : PushReward
    {
        [SerializeField]
        protected Sprite _sprite;
        [SerializeField, TermsPopup]
        protected string _name = "GemMine/Gems";

        public override string Key
        {
            get
            {
                return "Gems";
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
            // Unparsable text grants 1 gem; parsed negative values are passed on unchanged.
            if (!int.TryParse(value, out amount))
            {
                amount = 1;
            }

            Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(amount, UILocation);
            if (onComplete != null)
            {
                // Both the ignoreTimeScale argument and SetUpdate(true) make the one-second delay
                // run in unscaled time, so it still completes while Time.timeScale is 0.
                DOVirtual.DelayedCall(1f, new TweenCallback(onComplete), true).SetUpdate(true);
            }
        }
    }
}
