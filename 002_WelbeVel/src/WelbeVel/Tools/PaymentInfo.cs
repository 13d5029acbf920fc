/*
 * Describes an item's price in gold, gems or a store in-app product, and carries out its purchase.
 * In-game currencies are paid at once through the account singleton. IAP purchases go through
 * IAPManager and report back through product events. Buy stores the caller's callbacks in two
 * delegate fields, and the product's purchase or failure event invokes them and then clears both.
 */
namespace WelbeVel.Tools
{
	using System;
	using DG.Tweening;
	using IAP;
	using IAP.Products;
	using IAP.UI;
	using UnityEngine;
	using UnityEngine.Purchasing;
	
	[Serializable]
	public class PaymentInfo
	{
		#region Properties

		public Currency Currency;

		[IAPProductsName]
		public string Id;

		public int Price;

		protected IAPProduct _product;

		protected Action _onIAPPurchase;

		protected Action _onIAPPurchaseFailed;

		#endregion
		#region Methods Public

		public void Reset()
		{
			if (_product != null)
			{
				_product.OnPurchase -= OnIAPPurchase;
				_product.OnPurchaseFailed -= OnIAPPurchaseFailed;
			}
			
			_product = null;
		}

		#region IAP

		protected void InitializeIAP()
		{
			var index = Singleton<IAPManager>.Instance.GetProduct(Id);
			// The handlers are added to the new product first, and then Reset removes them from
			// the previous one before the field is replaced.
			if (index != _product)
			{
				index.OnPurchase += OnIAPPurchase;
				index.OnPurchaseFailed += OnIAPPurchaseFailed;
				Reset();
			}

			_product = index;
		}

		#endregion


		public virtual void GetPriceString(Action<string> price)
		{
			switch (Currency)
			{
			case Currency.Gold:
			case Currency.Gem:
				price(Price.ToString());
				break;
			case Currency.IAP:
				var index = Singleton<IAPManager>.Instance.GetProduct(Id);

				if (index != null)
				{
					// The metadata arrives through a callback, and if no product is found, price
					// is never called.
					index.GetProductMetadata(ProductMetadata => price(ProductMetadata.localizedPriceString));
				}

				break;
			default:
				price?.Invoke(string.Empty);
				break;
			}
		}

		public virtual void GetPrice(Action<float> price)
		{
			switch (Currency)
			{
			case Currency.Gold:
			case Currency.Gem:
				price(Price);
				break;
			case Currency.IAP:
				var index = Singleton<IAPManager>.Instance.GetProduct(Id);

				if (index != null)
				{
					index.GetProductMetadata(ProductMetadata => price((float) ProductMetadata.localizedPrice));
				}
				break;
			}
		}

		public virtual void Buy(Vector3 UIWorldPos, Action complete = null, Action fail = null)
		{
			switch (Currency)
			{
			case Currency.Gold:
				
				if (Singleton<Account>.Instance.HardCurrencyProperty.PurchaseItem(Price, UIWorldPos))
				{
					if (complete != null)
					{
						// Completion waits 1.4 seconds of unscaled time, so it still fires when
						// Time.timeScale is zero.
						DOVirtual.DelayedCall(1.4f, complete.Invoke, true).SetUpdate(true);
					}
				}
				else
				{
					fail?.Invoke();
				}

				break;
			case Currency.Gem:
				
				if (Singleton<Account>.Instance.IapCurrencyProperty.PurchaseItem(Price, UIWorldPos))
				{
					if (complete != null)
					{
						DOVirtual.DelayedCall(1.4f, complete.Invoke, true).SetUpdate(true);
					}
				}
				else
				{
					fail?.Invoke();
				}

				break;
			case Currency.IAP:

				InitializeIAP();

				if (complete != null)
				{
					// Callbacks build up across calls until the purchase or failure event fires.
					_onIAPPurchase += complete;
				}

				if (fail != null)
				{
					_onIAPPurchaseFailed += fail;
				}

				Singleton<IAPManager>.Instance.BuyProduct(Id);
				break;
			}
		}
		#region Private CallBack

		protected void OnIAPPurchaseFailed(PurchaseFailureReason purchaseFailureReason)
		{
			_onIAPPurchaseFailed?.Invoke();
			// Both delegates are cleared after either outcome, so callbacks from one attempt never
			// run on a later one.
			_onIAPPurchase = null;
			_onIAPPurchaseFailed = null;
		}

		protected void OnIAPPurchase()
		{
			_onIAPPurchase?.Invoke();
			_onIAPPurchase = null;
			_onIAPPurchaseFailed = null;
		}
		#endregion
		#endregion
	}
}
