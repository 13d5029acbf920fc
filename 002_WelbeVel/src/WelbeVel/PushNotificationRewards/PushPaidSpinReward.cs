/*
 * Reuses the free-spin reward's name, icon, scale and "+n" value. The paid version stores the
 * spins in a separate counter, "SpinTheWheel_IAPSpins". It refreshes a PaidSpin object instead of
 * the free wheel.
 */
using I2.Loc;
using UnityEngine;

namespace WelbeVel.PushNotificationRewards
{
    public class PushPaidSpinReward : PushFreeSpinReward
    {
        public override string Key
        {
            get
            {
                return "PaidSpin";
            }
        }

        public override void ClaimReward(Vector3 UILocation, string value, string key = "", System.Action onComplete = null)
        {
            int amount = 0;
            // Same rules as the free spins: the absolute value is used, and zero or unparsable
            // text grants 10.
            if (int.TryParse(value, out amount) && Mathf.Abs(amount) != 0)
            {
                amount = Mathf.Abs(amount);
            }
            else
            {
                amount = 10;
            }

            // A missing counter starts at 2 before the amount is added.
            int spins = SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 2);
            spins += amount;
            SecurePlayerPrefs.SetInt("SpinTheWheel_IAPSpins", spins);

            var spinTheWheelNotifacton = FindObjectOfType<PaidSpin>();
            if (spinTheWheelNotifacton != null)
            {
                spinTheWheelNotifacton.LoadSpin();
            }
            SecurePlayerPrefs.Save();

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
