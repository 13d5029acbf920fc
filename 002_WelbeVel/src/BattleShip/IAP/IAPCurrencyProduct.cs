/*
 * Adds the configured Amount to the account's IAP currency on purchase, opens any configured
 * treasures, saves the purchase, logs analytics and stores Amount as the last gem pack bought.
 * Outside the start menu the amount is also added to a secure running counter.
 */
using WelbeVel;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Analytics;
using UnityEngine;
using System.Collections.Generic;

namespace BattleShip.IAP
{
	public class IAPCurrencyProduct : WelbeVel.IAP.Products.DefaultProduct
	{
		[Header("Money")]
		public int Amount;
		public bool IsSpecialOffer;

		[Header("Treasure")]
		public TreasureInfo[] Treasures;
		private TreasureInfoSaveData curInfo;
		private List<TreasureItem> curRewards;

		[Header("SpecialOffer")]
		public string DiscountUIText = string.Empty;

		protected override void ProductPurchase()
		{
			Singleton<Account>.Instance.IAPCurrency += Amount;

			// registerTransaction() at the start menu will use these values to report the purchased gold amount to gamesparks
			if (Singleton<LoadInScenes>.Instance.GetCurrentScene() != "StartMenu")
			{
				// The counter accumulates rather than overwrites, so two purchases of 100 made
				// outside the start menu leave it at 200.
				SecurePlayerPrefs.SetInt("PurchasedIAPCurrency", SecurePlayerPrefs.GetInt("PurchasedIAPCurrency", 0) + Amount);
			}

			TreasureSceneLoaderUI.OpenTreasure(Treasures);
			EventManager.SaveIAPPurchase();
			AnalyticsManager.CreateEvent("GemsPacks", AnalyticsFacilitator.IAPLocation + ": Purchased " + Amount.ToString() + " Gems");
			PlayerPrefs.SetInt("LastBoughtGemPack", Amount);
		}
	}
}
