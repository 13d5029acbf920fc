/*
 * Delivers a ship purchase. It unlocks the named ship, refreshes its entry in the shop garage when
 * both exist, grants optional bonus gold, gems and ammo, saves the purchase and opens any
 * treasures. Discount exposes DiscountAmount as a float through ISpecialOffer.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.MiniGames;
using WelbeVel.MiniGames.Treasury;

namespace BattleShip.IAP
{
    public class ShipProduct : DefaultProduct, ISpecialOffer
    {
        [Header("Ship")]
        public string ShipName;
        public bool FullyUpgraded;
        public int DiscountAmount;
        public int AdditionalGold;
        public int AdditionalGems;

        [System.Serializable]
        public class AmmoType
        {
            public ProjectileType Type;
            public int Amount = 0;
        }

        public AmmoType[] AdditionalAmmo;
        public int IAPCurrencyAmount = 0;
        public bool UseIAPCurrency = false;

        [Header("TreasureChest")]
        public TreasureInfo[] Treasures;
        private List<TreasureContent> treasureContent;
        private TreasureContent curContent;
        private int chestIndex = -1;

        [Header("SpecialOffer")]
        public string DiscountUIText = "50%";

        protected override void ProductPurchase()
        {
            ShipStats.UnlockShip(ShipName, FullyUpgraded);
            // When no "Shop" garage instance is found the ship is still unlocked, but no menu
            // entry is refreshed.
            GarageMenu garage = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            if (garage != null)
            {
                // FindIndex yields -1 when no garage item has ShipID equal to ShipName, and then
                // the menu update is skipped.
                int index = garage.Items.FindIndex(x => x.ShipID == ShipName);
                if (index != -1)
                {
                    // The entry is reloaded after UnlockShip, unhidden in the menu, marked
                    // purchased and then told its stats changed, in that order.
                    garage.Items[index].Load(string.Empty);
                    garage.Items[index].ShouldSkipInMenu = false;
                    garage.ItemPurchased(index);
                    garage.Items[index].ShipStatsChanged();
                }
            }

            // Bonus currencies are added only when positive, so zero or a negative value grants
            // nothing.
            if (AdditionalGold > 0)
            {
                Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(AdditionalGold);
            }

            if (AdditionalGems > 0)
            {
                Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(AdditionalGems);
            }

            EventManager.SaveIAPPurchase();
            // The purchase is saved before this loop runs; each ammo entry adds its own amount,
            // and an empty array adds no ammo.
            foreach (AmmoType type in AdditionalAmmo)
                Singleton<Account>.Instance.AddAddAmmo(type.Type, type.Amount);

            TreasureSceneLoaderUI.OpenTreasure(Treasures);
        }

        public float Discount
        {
            get { return DiscountAmount; }
        }

    }
}
