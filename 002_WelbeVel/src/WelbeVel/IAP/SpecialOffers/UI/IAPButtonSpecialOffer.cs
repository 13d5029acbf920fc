/*
 * A purchase button that normally shows its default product and switches to a special offer's
 * discounted product from the same product group while that offer is active. It shows the offer's
 * timer, discount text and a reference price, and it reverts when the offer ends or the product is
 * bought. It follows offers through their OnNewOffer events: it subscribes on enable and through
 * SetButtonState(true), and unsubscribes on disable, on destroy and through SetButtonState(false).
 * While SpecialOffersBlocked is set, the object deactivates itself in Awake, OnEnable and Start. A
 * language change is recorded and applied on the next enable.
 */
using UnityEngine;
using System;
using System.Collections;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP.SpecialOffers.UI
{
    public class IAPButtonSpecialOffer : IAPButtonDefault
    {
        [Header("Special Offer Information")]
        public bool ShowDefaultOffer;
        public int AmountOfWeeks = 1;

        [Header("Analytics")]
        public bool DefaultPresentOfferEvent = true;
        public string CustomPresentOfferID = string.Empty;
        [Space]
        public Text TimerText;
        public GameObject TimerObject;
        [Space]
        public Text DefaultPrice;
        public GameObject DefaultPriceGameObject;
        public Text DiscountText;
        public GameObject DiscountGameObject;

        [Header("Subscriptions")]
        [IAPProductsName] public string DummyWeekPriceID;
        public bool ShowWeeklyPrice;
        [I2.Loc.TermsPopup]
        public string WeeklyPriceLocalizedText;
        public Text WeeklyPriceText;

        /// <summary>
        /// End of the active offer; UpdateTimerText counts down to it against DateTime.UtcNow.
        /// </summary>
        protected DateTime OfferEndTime = new DateTime();
        private IAPProduct dummyProduct;

        protected SpecialOfferBase currentSpecialOffer;
        /// <summary>
        /// The product the button was set to, kept while IAPProduct may point at an offer's
        /// product; reverting restores this one.
        /// </summary>
        protected DefaultProduct defaultProduct;

        protected IEnumerator updateTimerText;

        protected bool _registerForEscape;
        public virtual bool RegisterForEscape {
            get {
                return _registerForEscape;
            }
            set { _registerForEscape = value; }
        }

        /// <summary>
        /// Set by the language event and consumed in OnEnable, which rebuilds the button text once.
        /// </summary>
        bool languageChanged;

        protected override void Awake()
        {
            if(SpecialOfferBase.SpecialOffersBlocked) {
                gameObject.SetActive(false);
                return;
            }

            // The dummy product is looked up before base.Awake runs.
            if(ShowWeeklyPrice && !string.IsNullOrEmpty(DummyWeekPriceID)) {
                dummyProduct = IAPManager.Instance.GetProduct(DummyWeekPriceID);
            }

            base.Awake();

            EventManager.OnLanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// Unsubscribes from every offer so offers that outlive the button stop calling it.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            SpecialOfferBase[] p = IAPManager.Instance.GetSpecialOffers();
            if(p != null) {
                foreach(SpecialOfferBase i in p) {
                    i.OnNewOffer -= OnSpecialOffer;
                }
            }

            EventManager.OnLanguageChanged -= OnLanguageChanged;
        }

        protected override void OnEnable()
        {
            if(SpecialOfferBase.SpecialOffersBlocked) {
                gameObject.SetActive(false);
                return;
            }

            base.OnEnable();

            if(DiscountGameObject != null)
                DiscountGameObject.SetActive(false);

            // If the default product is already owned, only the default display is set, with no
            // offer subscription and no PresentOffer event.
            if(defaultProduct != null && defaultProduct.IsPurchased)
                SetSpecialOfferInformation(false);
            else {
				SpecialOfferBase[] o = IAPManager.Instance.GetSpecialOffers();
                if(o != null) {
                    foreach(SpecialOfferBase p in o) {
                        p.OnNewOffer += OnSpecialOffer;
                        // Called right away with each offer's current state, so an offer that is
                        // already running shows without waiting for its next event.
                        OnSpecialOffer(p, p.IsSpecialOffer);
                    }
                }

				if(DefaultPresentOfferEvent) {
					Analytics.AnalyticsManager.CreateEvent(Analytics.AnalyticsEventType.PresentOffer, ProductId);
				}
				else {
					if(!string.IsNullOrEmpty(CustomPresentOfferID)) {
						Analytics.AnalyticsManager.CreateEvent(Analytics.AnalyticsEventType.PresentOffer, CustomPresentOfferID);
					}
				}
			}

			// Matched by CloseMenu in OnDisable.
			MissionMap.MissionMapEvents.OpenMenu();

			EventManager.OnTurnOffSpecialOffers += EventManager_OnTurnOffSpecialOffers;
            // Passes EventManager a callback that deactivates this object, the same action as the
            // turn-off-special-offers event.
            EventManager.IsAnyTutorialActive(() => EventManager_OnTurnOffSpecialOffers());

            if (RegisterForEscape)
            {
                // Registered under key 0, the same key OnDisable unregisters.
                EscapeHandler.Instance.Register(0, () =>
                {
                    gameObject.SetActive(false);
                });
            }

            if(languageChanged) {
                SetButtonInfo();
                languageChanged = false;
            }
        }

        protected override void OnDisable()
        {
            // When offers are blocked, OnEnable returned before subscribing, so there is nothing
            // to undo here.
            if(SpecialOfferBase.SpecialOffersBlocked)
                return;

            base.OnDisable();

            SpecialOfferBase[] o = IAPManager.Instance.GetSpecialOffers();
            if(o != null) {
                foreach(SpecialOfferBase p in o) {
                    p.OnNewOffer -= OnSpecialOffer;
                }
            }

			MissionMap.MissionMapEvents.CloseMenu();

			EventManager.OnTurnOffSpecialOffers -= EventManager_OnTurnOffSpecialOffers;

            if (RegisterForEscape)
            {
                EscapeHandler.Instance.UnRegister(0, false);
            }

        }

        protected override void Start()
        {
            if(SpecialOfferBase.SpecialOffersBlocked) {
                gameObject.SetActive(false);
                return;
            }

            base.Start();
        }

        void OnLanguageChanged()
        {
            languageChanged = true;
        }

        /// <summary>
        /// Adds the weekly text on top of the base product info. For example, a term "{$PRICE} /
        /// week" with price "$1.99" becomes "$1.99 / week".
        /// </summary>
        public override void SetProductInfo(ProductMetadata metadata)
        {
            base.SetProductInfo(metadata);

            if(ShowWeeklyPrice) {
                string text = I2.Loc.ScriptLocalization.Get(WeeklyPriceLocalizedText);
                string price = string.Empty;

                if(!string.IsNullOrEmpty(DummyWeekPriceID)) {
                    dummyProduct.GetProductMetadata((ProductMetadata value) =>
                    {
                        price = value.localizedPriceString;
                    });
                }
                else
                    price = metadata.localizedPriceString;

                WeeklyPriceText.text = text.Replace("{$PRICE}", price);
            }

        }

		/// <summary>
		/// Turns off the previous product's state first, which also drops offer and purchase
		/// listeners. An empty id stores the ID and stops. A product that is not a DefaultProduct
		/// makes the cast throw InvalidCastException.
		/// </summary>
		public override void SetProduct(string id)
		{
			if (IAPProduct != null)
			{
				SetButtonState(false);
			}

			ProductId = id;

			if (id == string.Empty)
				return;
			
			IAPProduct = IAPManager.Instance.GetProduct (id);

            defaultProduct = (DefaultProduct)IAPProduct;

            SetSpecialOfferInformation (false);

			if (IAPProduct != null)
			{
				SetButtonInfo();

				// Enabling the state also subscribes this button to offers and to OnPurchase
				// through SetButtonState.
				SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
			}
        }

		private void EventManager_OnTurnOffSpecialOffers()
		{
			if (gameObject != null)
				gameObject.SetActive (false);
		}

		/// <summary>
		/// Same steps as the string overload, except that product is dereferenced before any null
		/// check, so a null product throws at once.
		/// </summary>
		public override void SetProduct(IAPProduct product)
		{
			if (IAPProduct != null)
			{
				SetButtonState(false);
			}

			ProductId = product.ID;
			IAPProduct = product;

            defaultProduct = (DefaultProduct)IAPProduct;

            SetSpecialOfferInformation(false);

			if (IAPProduct != null)
			{
				SetButtonInfo();

				SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
			}
        }

        protected override void SetButtonInfo()
        {
            base.SetButtonInfo();

            // The reference price comes either from the priciest product in the default product's
            // group or from the default product itself, depending on ShowDefaultOffer.
            if (defaultProduct != null && DefaultPrice != null) {
                if(!ShowDefaultOffer) { // Get the most expensive product   
                    IAPProduct p = GetMostExpensiveIAP(defaultProduct.ProductGroup);
                    if(p != null && DefaultPrice != null) {
                        p.GetProductMetadata((ProductMetadata meta) =>
                        {
                            DefaultPrice.text = meta.localizedPriceString;
                        });
                    }
                }
                else {
                    defaultProduct.GetProductMetadata((metaData) =>
                    {
                        DefaultPrice.text = metaData.localizedPriceString; });
                }
            }
        }

        /// <summary>
        /// Keeps the first DefaultProduct whose Price is strictly greater than the running maximum.
        /// For prices 1.99, 4.99 and 4.99 it returns the first 4.99 product. Entries that are not
        /// DefaultProducts, or whose price is 0 or less, are never picked, so it can return null.
        /// </summary>
        protected DefaultProduct GetMostExpensiveIAP(string groupName)
        {
            IAPProduct[] groupProdcts = IAPManager.Instance.GetProductGroup(groupName);
            DefaultProduct mostExpensive = null;

            float max = 0;
            for(int i = 0; i < groupProdcts.Length; i++) {
                DefaultProduct p = groupProdcts[i] as DefaultProduct;
                if(p == null) continue;
                if(p.Price > max) {
                    max = p.Price;
                    mostExpensive = p;
                }
            }

            return mostExpensive;
        }

        protected virtual void OnSpecialOffer(SpecialOfferBase specialOffer, bool isSpecialOffer)
        {
            // If the offer currently shown has lost its product or is no longer active, the button
            // reverts to the default product and forgets the offer.
            IAPProduct prod = specialOffer.GetProduct();
            
            if(currentSpecialOffer != null && currentSpecialOffer == specialOffer) {
                if(prod == null || !isSpecialOffer) {
                    SetSpecialOfferInformation(false);
                    SetButtonInfo();
                    currentSpecialOffer = null;
                    return;
                }
            }

            // An offer without a product, a button without a default product, or a product with an
            // empty group never changes the button.
            if(prod == null || defaultProduct == null || prod.ProductGroup == string.Empty)
                return;

            // Only an active offer in the same group as the default product takes over; IAPProduct
            // then points at the offer's product until the button reverts.
            if(!ShowDefaultOffer && prod.ProductGroup == defaultProduct.ProductGroup && isSpecialOffer) {
                IAPProduct = prod;
                currentSpecialOffer = specialOffer;
                SetSpecialOfferInformation(true);
                currentSpecialOffer = specialOffer;
            }
        }

        /// <summary>
        /// Shows or hides the discount, timer and reference-price objects together. True needs
        /// currentSpecialOffer to be non-null, because its product is read straight away.
        /// </summary>
        protected virtual void SetSpecialOfferInformation(bool isSpecialOffer)
        {
            if(DiscountGameObject != null)
                DiscountGameObject.SetActive(isSpecialOffer);
            if(TimerObject != null)
                TimerObject.SetActive(isSpecialOffer);
            if(DefaultPriceGameObject != null)
                DefaultPriceGameObject.SetActive(isSpecialOffer);

            IAPProduct prod = isSpecialOffer ? currentSpecialOffer.GetProduct() : defaultProduct;

            DefaultProduct dProd = (DefaultProduct)prod;

            if(isSpecialOffer) {
                if(currentSpecialOffer != null)
                    OfferEndTime = currentSpecialOffer.GetEndTime();

                if(dProd != null) {
                    dProd.GetProductMetadata(SetProductInfo);
                    button.Interactable = !prod.IsPurchased;

                    if(Image != null && dProd.Sprite != null)
                        Image.sprite = dProd.Sprite;
                }

                string a = string.Empty;
                // The discount is worked out from IAPProduct, which OnSpecialOffer has already
                // switched to the offer's product.
                if(DiscountText != null && IAPUtility.GetSpecialOfferDiscount(IAPProduct, out a)) {
                    DiscountText.text = a;
                }
            }
            else if(dProd != null) {
                defaultProduct.GetProductMetadata(SetProductInfo);
                if(Image != null && dProd.Sprite != null)
                    Image.sprite = dProd.Sprite;
            }

            // The countdown is started by name whenever a timer label and a current offer exist.
            if(TimerText != null && currentSpecialOffer != null)
                StartCoroutine("UpdateTimerText");
        }

        /// <summary>
        /// After a purchase the button returns to the default product's display.
        /// </summary>
        public override void ProductPurchase()
        {
            base.ProductPurchase();
            SetSpecialOfferInformation(false);
        }

        public override void SetButtonState(bool value)
        {
            // ProductPurchaseState chooses whether the state hides the whole object or only blocks
            // clicks.
            switch(ProductPurchaseState) {
                case ButtonState.DisableObject: gameObject.SetActive(value); break;
                case ButtonState.DisableInteractable: button.Interactable = value; break;
            }

            // The listeners go with the state: enabling subscribes to offers and OnPurchase,
            // disabling removes both, so a purchased or replaced product stops reacting.
            if (value)
            {
                SpecialOfferBase[] o = IAPManager.Instance.GetSpecialOffers();
                foreach (SpecialOfferBase p in o)
                {
                    p.OnNewOffer += OnSpecialOffer;
                    OnSpecialOffer(p, p.IsSpecialOffer);
                }

                IAPManager.Instance.OnPurchase.AddListener(OnProductPurchase);
            }
            else
            {
                SpecialOfferBase[] o = IAPManager.Instance.GetSpecialOffers();
                foreach (SpecialOfferBase p in o)
                {
                    p.OnNewOffer -= OnSpecialOffer;
                }

                IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
            }
        }

        protected IEnumerator UpdateTimerText()
        {
            while (true)
            {
                // A negative span after the offer has ended is clamped to zero, so the label stops
                // at 00:00:00. The label is refreshed once per real-time second, unaffected by
                // timeScale.
                var timeSpan = OfferEndTime.Subtract(DateTime.UtcNow);

                if(timeSpan.Ticks < 0)
                    timeSpan = new TimeSpan();

                TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                //wait for 1 seconds
                yield return new WaitForSecondsRealtime(1);
            }
        }

        protected virtual void SetTimeText(string time)
        {
            if(TimerText != null)
                TimerText.text = time;
        }

    }
}
