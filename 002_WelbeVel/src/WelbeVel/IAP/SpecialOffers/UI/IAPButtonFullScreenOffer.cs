/*
 * A purchase button inside a full-screen offer menu. Every lifecycle entry first checks
 * SpecialOfferBase.SpecialOffersBlocked and deactivates the object when it is set. SetProduct
 * resolves the product and fills price, image and discount, along with a reference price from the
 * priciest product in its group. It then sets the purchase state. On enable, a bought product
 * refreshes, hides and fires OnAlreadyPurchasedOrUnavailable; otherwise a PresentOffer analytics
 * event is logged. Enable and disable also tell MissionMapEvents the menu opened or closed.
 */
using System;
using System.Text;
using WelbeVel.IAP.Products;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.IAP.UI;

namespace WelbeVel.IAP.SpecialOffers.UI
{
	public class IAPButtonFullScreenOffer : IAPButtonDefault
	{
		[Header("Special Offer Information")]
		public bool ShowDefaultOffer;
		[Space]
		public Text DefaultPrice;
		public GameObject DefaultPriceGameObject;
		public Text DiscountText;
		public GameObject DiscountGameObject;

		protected SpecialOfferBase currentSpecialOffer;
		protected DateTime OfferEndTime = new DateTime();

		protected DefaultProduct defaultProduct;

		protected StringBuilder stringBuilder;

		/// <summary>
		/// Raised when enabling finds the product already bought.
		/// </summary>
		public Action OnAlreadyPurchasedOrUnavailable;
		/// <summary>
		/// Raised on every disable that is not blocked.
		/// </summary>
		public Action OnClose;

		protected override void Awake()
		{
			if (SpecialOfferBase.SpecialOffersBlocked)
			{
				gameObject.SetActive(false);
				return;
			}

			base.Awake();
			stringBuilder = new StringBuilder(10);
		}

		protected override void OnEnable()
		{
			if (SpecialOfferBase.SpecialOffersBlocked)
			{
				gameObject.SetActive(false);
				return;
			}

			base.OnEnable();

			if (defaultProduct != null && defaultProduct.IsPurchased)
			{
				// The display is refreshed before hiding so the purchased state is applied.
				SetSpecialOfferInformation();
				gameObject.SetActive(false);

				if (OnAlreadyPurchasedOrUnavailable != null)
				{
					OnAlreadyPurchasedOrUnavailable.Invoke();
				}
			}
			else
			{
				AnalyticsManager.CreateEvent(AnalyticsEventType.PresentOffer, ProductId);
			}

			MissionMap.MissionMapEvents.OpenMenu();

			EventManager.OnTurnOffSpecialOffers += EventManager_OnTurnOffSpecialOffers;
		}

        protected override void OnDisable()
        {
			// Returns before base.OnDisable while blocked, matching OnEnable, which also returned
			// early. CloseMenu, the event removal and OnClose therefore run only after an enable
			// that reached them.
			if (SpecialOfferBase.SpecialOffersBlocked) return;

            base.OnDisable();

			MissionMap.MissionMapEvents.CloseMenu();
			EventManager.OnTurnOffSpecialOffers -= EventManager_OnTurnOffSpecialOffers;

			if (OnClose != null)
			{
				OnClose.Invoke();
			}
        }

        protected override void Start()
        {
			if (SpecialOfferBase.SpecialOffersBlocked)
			{
				gameObject.SetActive(false);
				return;
			}

			base.Start();
        }

        public override void SetProduct(string id)
		{
			if (IAPProduct != null)
			{
				// Resets the state for the product being replaced before switching.
				SetButtonState(false);
			}

			ProductId = id;

			// With an empty id only ProductId is recorded and the button is left as it was.
			if (id == string.Empty) return;

            IAPProduct = Singleton<IAPManager>.Instance.GetProduct(id);

			// A direct cast: a non-DefaultProduct throws InvalidCastException.
			defaultProduct = (DefaultProduct)IAPProduct;

			SetSpecialOfferInformation();

			if (IAPProduct != null)
			{
				SetButtonInfo();
				SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
			}
		}

		private void EventManager_OnTurnOffSpecialOffers()
		{
			gameObject.SetActive(false);
		}

		public override void SetProduct(IAPProduct product)
		{
			if (IAPProduct != null)
			{
				SetButtonState(false);
			}

			// A null product throws here when reading product.ID.
			ProductId = product.ID;
			IAPProduct = product;
			defaultProduct = (DefaultProduct)IAPProduct;

			SetSpecialOfferInformation();

			if (IAPProduct != null)
			{
				SetButtonInfo();
				SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
			}
		}

		protected override void SetButtonInfo()
		{
			base.SetButtonInfo();

			// Leaves DefaultPrice untouched when the group has no DefaultProduct with a positive
			// price.
			if(defaultProduct != null && DefaultPrice != null)
            {
				IAPProduct oldPriceProduct = GetMostExpensiveIAP(defaultProduct.ProductGroup);
				if (oldPriceProduct != null && DefaultPrice != null)
				{
					oldPriceProduct.GetProductMetadata((ProductMetadata meta) => { DefaultPrice.text = meta.localizedPriceString; });
				}
            }
		}

		/// <summary>
		/// Same selection rule as in the current-offer button: strict "&gt;" keeps the first of
		/// equal prices, and prices of zero or less are never chosen.
		/// </summary>
		protected DefaultProduct GetMostExpensiveIAP(string groupName)
		{
			IAPProduct[] iapGroups = Singleton<IAPManager>.Instance.GetProductGroup(groupName);
			DefaultProduct mostExpensive = null;
			float highestPrice = 0;

			foreach (IAPProduct product in iapGroups)
			{
				DefaultProduct defaultProduct = product as Products.DefaultProduct;

				if (defaultProduct == null)
				{
					continue;
				}

				if (defaultProduct.Price > highestPrice)
				{
					highestPrice = defaultProduct.Price;
					mostExpensive = defaultProduct;
				}

			}

			return mostExpensive;
		}

		protected virtual void SetSpecialOfferInformation()
        {
            if (defaultProduct != null)
            {
                defaultProduct.GetProductMetadata(SetProductInfo);
				button.Interactable = !defaultProduct.IsPurchased;

				if (Image != null && defaultProduct.Sprite != null)
				{
					Image.sprite = defaultProduct.Sprite;
				}
			}

			string discountString = string.Empty;
			if (DiscountText != null && IAPUtility.GetSpecialOfferDiscount(IAPProduct, out discountString))
			{
				DiscountText.text = discountString;
			}
		}

		/// <summary>
		/// DisableObject hides this whole object. Unlike the base, this override never adds or
		/// removes the OnPurchase listener.
		/// </summary>
		public override void SetButtonState(bool value)
		{
			switch (ProductPurchaseState)
			{
				case ButtonState.DisableObject:
					gameObject.SetActive(value);
					break;
				case ButtonState.DisableInteractable:
                    this.button.Interactable = value;
                    break;
			}
		}
	}
}
