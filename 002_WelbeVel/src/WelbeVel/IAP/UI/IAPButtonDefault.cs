/*
 * Base button for a DefaultProduct. It fills price, title and description from store metadata and
 * sets the product sprite. ProductPurchaseState decides how the purchase state shows. While the
 * product is unbought it listens to IAPManager.OnPurchase, and ProductPurchase recomputes the
 * state from IsPurchased.
 */
using WelbeVel.IAP.Products;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using WelbeVel.IAP.SpecialOffers.UI;

namespace WelbeVel.IAP.UI
{
	[IAPProductMenu(typeof(DefaultProduct))]
	[RequireComponent(typeof(UIButton))]
	public class IAPButtonDefault : IAPButton
	{
		protected UIButton button;
		[Tooltip("When there is Gem shortage, directly buy the gems instead of redirecting to the gem shop page")]
		public bool DirectGems;

		[Header("IAP Info")]
		public Text PriceText;
		public Text TitleText;
		public Text DescriptionText;
		public Image Image;
		public GameObject PriceFrame;
		public GameObject PurchasedCheck;

		protected override void Awake()
		{
			// Cached before base.Awake runs.
			this.button = GetComponent<UIButton>();
			base.Awake();
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (IAPProduct != null)
			{
				SetButtonState(!IAPProduct.IsPurchased);
				if(!IAPProduct.IsPurchased)
				{
					Singleton<IAPManager>.Instance.OnPurchase.AddListener(new UnityEngine.Events.UnityAction<Products.IAPProduct>(OnProductPurchase));
				}
			}
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // A fresh delegate still removes the earlier one, since UnityEvent matches listeners
            // by target and method.
            Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(new UnityEngine.Events.UnityAction<Products.IAPProduct>(OnProductPurchase));
        }

        public override void SetProduct(string id)
		{
            base.SetProduct(id);

            // An empty id skips filling the visuals.
            if (id == string.Empty) return;

			SetButtonInfo();
		}

		public override void SetProduct(IAPProduct product)
		{
			base.SetProduct(product);

			if (product == null)
			{
				return;
			}

			SetButtonInfo();
		}

		protected virtual void SetButtonInfo()
		{
			// A direct cast: a non-DefaultProduct throws InvalidCastException.
			DefaultProduct defaultProduct = (Products.DefaultProduct)IAPProduct;

			if (defaultProduct == null)
			{
				return;
			}

			defaultProduct.GetProductMetadata(SetProductInfo);

			if (Image != null && defaultProduct.Sprite != null)
            {
                Image.sprite = defaultProduct.Sprite;
            }
		}

		/// <summary>
		/// Callback for GetProductMetadata; each text field is optional and skipped when
		/// unassigned.
		/// </summary>
		public virtual void SetProductInfo(ProductMetadata metadata)
		{
			if (PriceText != null)
			{
				PriceText.text = metadata.localizedPriceString;
			}

			if (TitleText != null)
			{
				TitleText.text = metadata.localizedTitle;
			}

			if (DescriptionText != null)
			{
				DescriptionText.text = metadata.localizedDescription;
			}
		}

        public override void ProductPurchase()
        {
            if (IAPProduct != null)
            {
                SetButtonState(!IAPProduct.IsPurchased);
            }
        }

        public override void SetButtonState(bool value)
		{
			// value true means the product can still be bought. For None with value false,
			// PriceFrame is hidden and PurchasedCheck shown.
			switch (ProductPurchaseState)
			{
				case ButtonState.DisableObject:
                    this.button.Interactable = value;
					gameObject.SetActive(value);
					break;
				case ButtonState.DisableInteractable:
                    this.button.Interactable = value;
                    break;
				case ButtonState.None:
					if (PriceFrame != null)
					{
						PriceFrame.SetActive(value);
					}

					if (PurchasedCheck != null)
					{
						PurchasedCheck.SetActive(!value);
					}
					break;
			}

			if (value)
			{
				Singleton<IAPManager>.Instance.OnPurchase.AddListener(new UnityEngine.Events.UnityAction<Products.IAPProduct>(OnProductPurchase));
			}
			else
			{
				Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(new UnityEngine.Events.UnityAction<Products.IAPProduct>(OnProductPurchase));
			}
		}
	}
}
