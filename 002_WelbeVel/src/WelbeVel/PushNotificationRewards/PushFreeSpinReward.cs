/*
 * Adds free spins to the wheel's stored spin count. The display shows a fixed localized name and a
 * "+n" value. Claiming normalises the amount and adds it to a SecurePlayerPrefs counter. It then
 * reloads the wheel if one is in the scene, saves, and calls onComplete synchronously.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel.SpinTheWheel;

namespace WelbeVel.PushNotificationRewards
{
    public class PushFreeSpinReward : PushReward
    {
        [SerializeField]
        protected Sprite _icon;
        [SerializeField, TermsPopup]
        protected string _name = "Header/FreeSpins";

        public override string Key
        {
            get
            {
                return "FreeSpin";
            }
        }

        public override Sprite Icon
        {
            get
            {
                return _icon;
            }
        }

        /// <summary>
        /// Returned through the base GetImageScale, so the icon is drawn at half size on every
        /// axis.
        /// </summary>
        public override float ImageScale
        {
            get
            {
                return 0.5f;
            }
        }

        public override string GetName(string key, string value)
        {
            return ScriptLocalization.Get(_name);
        }

        /// <summary>
        /// Uses "+" instead of the base "X" prefix: "5" gives "+5", and non-numeric text gives an
        /// empty string.
        /// </summary>
        public override string GetValue(string key, string value)
        {
            int amount = 0;
            if (int.TryParse(value, out amount))
            {
                return "+" + amount;
            }

            return string.Empty;
        }

        public override void ClaimReward(Vector3 UILocation, string value, string key = "", System.Action onComplete = null)
        {
            int amount = 0;
            // Negative amounts become positive, while zero or unparsable values grant 10: "-3"
            // gives 3, and "0" and "" give 10.
            if (int.TryParse(value, out amount) && Mathf.Abs(amount) != 0)
            {
                amount = Mathf.Abs(amount);
            }
            else
            {
                amount = 10;
            }

            // A missing stored count counts as 2, so a first claim of 10 stores 12.
            int spins = SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2);
            spins += amount;
            SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", spins);

            var spinTheWheelNotifacton = FindObjectOfType<SpinWheelNotification>();
            if(spinTheWheelNotifacton != null && spinTheWheelNotifacton.SpinTheWheelObject != null)
            {
                // Reloads the wheel so an open wheel reflects the new count; the save happens
                // afterwards.
                spinTheWheelNotifacton.SpinTheWheelObject.LoadSpin();
            }
            SecurePlayerPrefs.Save();

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
