/*
 * Delivers a starter bundle. It runs the purchase handler of every product named in Ships, adds
 * hard and IAP currency, adds each ammo entry and opens any treasures. Outside the start menu,
 * purchased ammo per type and hard currency are also added to secure running counters.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.MiniGames.Treasury;

namespace BattleShip.IAP
{
	public class StarterPackProduct : DefaultProduct
	{
		[Header("StarterPack")]
		public bool BestOffer;
		public int HardCurrency;
		public int IAPCurrency;

		[System.Serializable]
		public class AmmoType
		{
			public ProjectileType Type;
			public int Amount = 0;
		}

		public AmmoType[] Ammo;

		public TreasureInfo[] Treasures;
		public Sprite SelectedSprite;

		[IAPProductsName]
		public string[] Ships;

		[Header("SpecialOffer")]
		public string DiscountUIText = string.Empty;

		protected override void ProductPurchase()
		{
			foreach (string shipname in Ships)
			{
				// Each name is looked up through IAPManager and its OnProductPurchase is called,
				// so the linked product hands out its own contents, such as a ship.
				IAPProduct product = IAPManager.Instance.GetProduct(shipname);
				product.OnProductPurchase();
			}

			Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(HardCurrency);
            Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(IAPCurrency);
			foreach (AmmoType type in Ammo)
            {
                Singleton<Account>.Instance.AddAddAmmo(type.Type, type.Amount);

                // registerTransaction() at the start menu will use these values to report the purchased ammo amount to gamesparks
                if (Singleton<LoadInScenes>.Instance.GetCurrentScene() != "StartMenu")
                {
                    // The key is built from the ammo type's name, so each ProjectileType keeps a
                    // separate running total.
                    SecurePlayerPrefs.SetInt("PurchedIAPAmmo" + type.Type.ToString(), SecurePlayerPrefs.GetInt("PurchedIAPAmmo" + type.Type.ToString(), 0) + type.Amount);
                }
            }

            // registerTransaction() at the start menu will use these values to report the purchased gold amount to gamesparks
            if (Singleton<LoadInScenes>.Instance.GetCurrentScene() != "StartMenu")
            {
                // Only hard currency is tallied here; the pack's IAP currency adds to no counter.
                SecurePlayerPrefs.SetInt("PurchasedCurrency", SecurePlayerPrefs.GetInt("PurchasedCurrency", 0) + HardCurrency);
            }

            //Give treasurechest
            TreasureSceneLoaderUI.OpenTreasure(Treasures);
		}
	}
}
