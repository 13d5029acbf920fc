/*
 * Shop item wrapping an in-app product by id. Its icon and title are read when the product is a
 * DefaultProduct. It is hidden once the product is purchased. Paying with IAP currency passes the
 * callbacks straight through; other currencies call OnProductPurchase on the product after
 * payment.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    [CreateAssetMenu(fileName = "TravellingMerchantIAPItem", menuName = "Warships/TravellingMerchant/IAP", order = 1)]
    [System.Serializable]
    public class TravellingMerchantIAPItem : TravellingMerchantItemData
    {
        [Header("IAP")]
        [IAPProductsName]
        public string Id;
        protected System.Action _onComplete;

        public override Sprite GetIcon()
        {
            var iap = Singleton<IAPManager>.Instance.GetProduct(Id);
            // Products of other types give no icon.
            var item = iap as DefaultProduct;
            return item != null ? item.Sprite : null;
        }

        public override string GetName()
        {
            var iap = Singleton<IAPManager>.Instance.GetProduct(Id);
            var item = iap as DefaultProduct;
            // Products of other types give an empty name.
            return item != null ? item.Titel : string.Empty;
        }

        public override bool CanShowItem()
        {
            var iap = Singleton<IAPManager>.Instance.GetProduct(Id);
            var item = Singleton<IAPManager>.Instance.GetProduct(Id);
            var itemSub = Singleton<IAPManager>.Instance.GetProduct(Id);
            // All three lookups use the same Id, so the item shows unless that product exists and
            // IsPurchased; an unknown id stays visible.
            var isPurchased = (iap != null && iap.IsPurchased) || (item != null && item.IsPurchased) || (itemSub != null && itemSub.IsPurchased);
            return !isPurchased;
        }

        public override void GetItem(Vector3 UIWorldPos, PaymentInfo payment, System.Action complete, System.Action fail)
        {
            // With IAP currency the callbacks go straight to the payment, and OnProductPurchase is
            // not called here.
            if (payment.Currency == Currency.IAP)
            {
                payment.Buy(UIWorldPos, complete.Invoke, fail.Invoke);
            }
            else
            {
                payment.Buy(UIWorldPos, () => {

                    // After a successful non-IAP payment, the product is granted through its own
                    // purchase handler before completion.
                    var iap = Singleton<IAPManager>.Instance.GetProduct(Id);
                    iap.OnProductPurchase();
                    complete();
                }, fail);
            }
        }
    }

}
