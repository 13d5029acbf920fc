/*
 * Delivers a special package. It adds GemAmount to IAP currency and GoldAmount to hard currency,
 * unlocks the named ship without full upgrade, refreshes its shop garage entry when both the
 * garage and the entry exist, and opens any treasures.
 */
using System;
using UnityEngine;
using WelbeVel.Garage;
using WelbeVel.MiniGames.Treasury;

namespace WelbeVel.IAP.Products
{
    public class SpecialPackageProduct : DefaultProduct
    {
        [Header("Special Package")]
        public TreasureInfo[] Treasures;

        public string ShipName;

        public int GoldAmount;
        public int GemAmount;

        protected override void ProductPurchase()
        {
            // Add Gold and Gems
            Singleton<Account>.Instance.IAPCurrency = Singleton<Account>.Instance.IAPCurrency + GemAmount;
            // Currencies are changed by assigning the Account properties here, not through
            // AddCurrency as ShipProduct and StarterPackProduct do.
            Singleton<Account>.Instance.HardCurrency = Singleton<Account>.Instance.HardCurrency + GoldAmount;


            // Unlock and Select Ship
            ShipStats.UnlockShip(ShipName, false);
            GarageMenu garage = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            if (garage != null)
            {
                // A result of -1 means no entry matches ShipName, and the menu is left unchanged.
                int index = garage.Items.FindIndex(x => x.ShipID == ShipName);

                if (index != -1)
                {
                    garage.Items[index].Load(String.Empty);
                    garage.Items[index].ShouldSkipInMenu = false;
                    garage.ItemPurchased(index);
                    garage.Items[index].ShipStatsChanged();
                }
            }

            //Give treasurechest
            TreasureSceneLoaderUI.OpenTreasure(Treasures);


        }
    }
}
