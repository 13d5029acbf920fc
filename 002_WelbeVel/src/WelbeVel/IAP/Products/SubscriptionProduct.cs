/*
 * DefaultProduct variant whose ProductPurchase override does no work.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP.Products
{
    public class SubscriptionProduct : DefaultProduct
    {
        protected override void ProductPurchase()
        {
        }

    }
}
