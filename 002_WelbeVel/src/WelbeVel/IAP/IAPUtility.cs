/*
 * Static helpers that sort a value into the Low, Mid or High spender band, and that build the
 * discount label for products implementing ISpecialOffer.
 */
using UnityEngine;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP
{
    public static class IAPUtility
    {
        /// <summary>
        /// A price below 5 is Low, 5 up to 30 is Mid, and 30 or more is High. For example, 4.99 is
        /// Low and 29.99 is Mid.
        /// </summary>
        public static SpenderType GetSpenderTypePrice(float price)
        {
            if (price < 5) return SpenderType.Low;
            else if (price >= 5 && price < 30) return SpenderType.Mid;
            else return SpenderType.High;
        }

        /// <summary>
        /// The input is a fraction, so 0.3 is the start of Mid and 0.6 is the start of High.
        /// </summary>
        public static SpenderType GetSpenderTypePercentage(float percentage)
        {
            if (percentage < 0.3f) return SpenderType.Low;
            else if (percentage >= 0.3f && percentage < 0.6f) return SpenderType.Mid;
            else return SpenderType.High;
        }

        /// <summary>
        /// A Discount of 25 yields "25% &lt;Size=16&gt;OFF&lt;/Size&gt;". Other products, and null,
        /// return false with empty text.
        /// </summary>
        public static bool GetSpecialOfferDiscount(IAPProduct product,out string discountText)
        {
            var special = product as SpecialOffers.ISpecialOffer;
            if (special != null)
            {
                discountText = special.Discount + "% <Size=16>OFF</Size>";
                return true;
            }

            discountText = string.Empty;
            return false;
        }
    }
}
