/*
 * Purchasable product type that adds an integer money Amount, set in the Inspector under a Money
 * header.
 */
using UnityEngine;
using WelbeVel.IAP.Products;

namespace BattleShip.IAP
{
    public class SoftCurrencyProduct : DefaultProduct
    {
        [Header("Money")]
        public int Amount;

        protected override void ProductPurchase()
        {
        }
    }
}
