/*
 * Shop item that adds free wheel spins. The icon is set on the asset and the name is a localized
 * term. After payment it adds Amount to the stored spin count and reloads the spin on an open
 * wheel notification.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.SpinTheWheel;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    [CreateAssetMenu(fileName = "FreeSpinsItem", menuName = "Warships/TravellingMerchant/FreeSpinsItem", order = 1)]
    [System.Serializable]
    public class TravellingMerchantFreeSpinsItem : TravellingMerchantItemData
    {
        public Sprite Icon;
        [Header("Daily Spins")]
        [TermsPopup]
        public string DailySpinsName = "Daily Spins/Daily Spins";
        public int Amount = 1;

        public override Sprite GetIcon()
        {
            return Icon;
        }

        public override string GetName()
        {
            // DailySpinsName is a localization term key, not display text.
            return ScriptLocalization.Get(DailySpinsName);
        }

        public override int GetAmount()
        {
            return Amount;
        }

        public override void GetItem(Vector3 UIWorldPos, PaymentInfo payment, System.Action complete, System.Action fail)
        {
            payment.Buy(UIWorldPos, () =>
            {
                // The stored count defaults to 2 when the key is absent, so on a fresh profile
                // Amount 1 stores 3.
                int count = SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2);
                count += Amount;
                SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", count);
                // When no notification or wheel object is in the scene, only the stored count
                // changes.
                var notification = Object.FindObjectOfType<SpinWheelNotification>();
                if (notification != null && notification.SpinTheWheelObject != null)
                {
                    notification.SpinTheWheelObject.LoadSpin();
                }
                // Writes the new count immediately, before completion is reported.
                SecurePlayerPrefs.Save();
                // The null-conditional call lets callers pass no completion callback.
                complete?.Invoke();
            }, fail);
        }
    }
}
