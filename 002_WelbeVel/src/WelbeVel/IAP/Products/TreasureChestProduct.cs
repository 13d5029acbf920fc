/*
 * Grants only treasures: on purchase it passes the Treasures array to
 * TreasureSceneLoaderUI.OpenTreasure and does nothing else.
 */
using UnityEngine;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.MiniGames;
using WelbeVel.MiniGames.Treasury;

namespace WelbeVel.IAP.Products
{
	public class TreasureChestProduct : DefaultProduct
	{
		[Header("TreasureChest")]
		public TreasureInfo[] Treasures;

		protected override void ProductPurchase()
		{

			TreasureSceneLoaderUI.OpenTreasure(Treasures);
		}
	}
}
