/*
 * Extends DefaultProduct with a serialized discount, which makes it an ISpecialOffer that
 * IAPUtility can label. The file also declares LocalizationSettings flags.
 */
using UnityEngine;

namespace WelbeVel.IAP.Products
{
    [System.Serializable]
    public class LocalizationSettings
    {
        public bool UseLocalizedTitel = true;
        public bool UseLocalizedPrice = true;
        public bool UseLocalizedDescription = true;
    }

    public class SpecialOfferProduct : DefaultProduct, WelbeVel.IAP.SpecialOffers.ISpecialOffer
    {
        [Header("Special Offer Info")]
        [SerializeField] protected float discount;

        public float Discount
        {
            get => discount;
            set => discount = value;
        }
    }
}
