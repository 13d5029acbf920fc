/*
 * Adds the configured Amount to the account's hard currency when a purchase completes, then saves
 * the purchase, logs an analytics event and remembers Amount as the last gold pack bought.
 */
using WelbeVel;
using WelbeVel.Analytics;
using UnityEngine;

namespace BattleShip.IAP
{
	public class HardCurrencyProduct : WelbeVel.IAP.Products.DefaultProduct
	{
		[Header("Money")]
		public int Amount;
		
		[Header("SpecialOffer")]
		public string DiscountUIText = string.Empty;

		protected override void ProductPurchase()
		{
			Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(Amount);
			EventManager.SaveIAPPurchase();
			AnalyticsManager.CreateEvent("GoldPacks", AnalyticsFacilitator.IAPLocation + ": Purchased " + Amount.ToString() + " Gems");
			PlayerPrefs.SetInt("LastBoughtGoldPack", Amount);
		}
	}
}
