/*
 * Shop item that grants gems. The icon is set on the asset and the name is a localized term. After
 * payment it either plays the currency effect or adds the gems, then reports completion one
 * unscaled second later.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP.UI;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    [CreateAssetMenu(fileName = "TravellingMerchantGemItem", menuName = "Warships/TravellingMerchant/Gem", order = 1)]
    [System.Serializable]
    public class TravellingMerchantGemItem : TravellingMerchantItemData
    {
        [Header("Gems")]
        public Sprite Icon;
        [TermsPopup]
        public string GemName = "Header/Gems";
        public int Amount = 1;

        public override Sprite GetIcon()
        {
            return Icon;
        }

        public override string GetName()
        {
            return ScriptLocalization.Get(GemName);
        }

        public override int GetAmount()
        {
            return Amount;
        }

        public override void GetItem(Vector3 UIWorldPos, PaymentInfo payment, System.Action complete, System.Action fail)
        {
            payment.Buy(UIWorldPos, () =>
            {
                // Paid with IAP currency, this branch only plays the currency effect, with no
                // AddCurrency call here; any other currency adds Amount through AddCurrency.
                if (payment.Currency == Currency.IAP)
                {
                    Singleton<Account>.Instance.IapCurrencyProperty.PlayCurrencyFx(Amount, UIWorldPos);
                }
                else
                {
                    Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(Amount, UIWorldPos);
                }
                // Completion waits one second on unscaled time, so it also fires while timeScale
                // is zero.
                DOVirtual.DelayedCall(1f, complete.Invoke).SetUpdate(true);
            }, fail);
        }
    }
}
