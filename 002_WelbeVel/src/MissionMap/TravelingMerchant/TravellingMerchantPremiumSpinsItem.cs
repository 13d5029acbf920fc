/*
 * Premium spin variant: it keeps the base icon, name and amount but adds to a separate paid-spin
 * counter and reloads the PaidSpin component.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    [CreateAssetMenu(fileName = "PremiumSpins", menuName = "Warships/TravellingMerchant/PremiumSpins", order = 1)]
    [System.Serializable]
    public class TravellingMerchantPremiumSpinsItem : TravellingMerchantFreeSpinsItem
    {
        public override void GetItem(Vector3 UIWorldPos, PaymentInfo payment, System.Action complete, System.Action fail)
        {
            payment.Buy(UIWorldPos, () =>
            {
                // Defaults to 2 like the free counter, so on a fresh profile Amount 1 stores 3.
                int count = SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 2);
                count += Amount;
                SecurePlayerPrefs.SetInt("SpinTheWheel_IAPSpins", count);
                // When no PaidSpin object is in the scene, only the stored count changes.
                var notification = Object.FindObjectOfType<PaidSpin>();
                if (notification != null)
                {
                    notification.LoadSpin();
                }
                SecurePlayerPrefs.Save();
                // Writes prefs before completion, and the null-conditional call allows a null
                // callback.
                complete?.Invoke();
            }, fail);
        }
    }
}
