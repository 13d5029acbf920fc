/*
 * Runs a button for a special offer. On each enable it looks up the SpecialOfferBase for ProductId
 * once, subscribes to its OnNewOffer and fills the button at once. SetButtonInformation then shows
 * or hides the discount, timer and old-price parts and requests store metadata. It shows the
 * priciest product of the group as the old price and starts a countdown coroutine. It may also
 * open a full-screen popup menu, guarded by a static flag shared by every instance. OnDisable and
 * OnDestroy remove the OnNewOffer handler, and a tutorial starting closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace WelbeVel.IAP.SpecialOffers.UI
{
    [IAPProductMenu(typeof(SpecialOfferBase), true)]
	public class IAPButtonCurrentSpecialOffer : IAPButtonDefault
    {
        [Header("Special Offer Information")]
        public bool ShowDefaultOffer;
        public Text OldPriceText;
        public GameObject OldPriceObject;
        [Space]
        public Text TimerText;
        public GameObject TimerObject;
        [Space]
        public Text DiscountText;
        public GameObject DiscountGameObject;
        public GameObject SpecialOfferGameObject;

        protected IEnumerator updateTimerText;
        /// <summary>
        /// Stays DateTime.MinValue until an offer is applied, so the countdown would clamp to
        /// 00:00:00.
        /// </summary>
        protected DateTime OfferEndTime = new DateTime();

        [MenuName]
        public string FullScreenPopup;
        /// <summary>
        /// Static, so once any instance opens the popup, no instance opens it again while the flag
        /// stays set.
        /// </summary>
        protected static bool dontShowOffer;
        /// <summary>
        /// When non-empty, an offer whose product has a different ID hides the offer object instead
        /// of being shown.
        /// </summary>
        [IAPProductsName]
        public string SpecificProductId = string.Empty;

        /// <summary>
        /// Cleared and then set only through OnTutorialIsActive during SetButtonInformation.
        /// </summary>
        private bool tutorialIsActive;

        public SpecialOfferBase specialOfferBase { get; protected set; }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetSpecialOffer();
            EventManager.OnTutorialBecameActive += EventManager_OnTutorialBecameActive;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (specialOfferBase != null)
            {
                this.specialOfferBase.OnNewOffer -= SetButtonInformation;
            }
            EventManager.OnTutorialBecameActive -= EventManager_OnTutorialBecameActive;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (specialOfferBase != null)
            {
                this.specialOfferBase.OnNewOffer -= SetButtonInformation;
            }
        }

        /// <summary>
        /// The lookup runs only while no offer is cached, so later enables reuse the same offer;
        /// the subscription added here each enable is matched by the removal in OnDisable.
        /// </summary>
        protected virtual void SetSpecialOffer()
        {
            if (specialOfferBase == null)
            {
                specialOfferBase = IAPManager.Instance.GetSpecialOffer(ProductId);
            }

            if (specialOfferBase != null)
            {
                specialOfferBase.OnNewOffer += SetButtonInformation;
                // The initial fill is needed because OnNewOffer only reports later changes.
                SetButtonInformation(specialOfferBase, specialOfferBase.IsSpecialOffer);
            }
            else
            {
                SpecialOfferGameObject.SetActive(false);
            }
        }

        protected virtual void SetButtonInformation(SpecialOfferBase specialOffer, bool isSpecialOffer)
        {
            IAPProduct = specialOffer.GetProduct();
            // Filters by SpecificProductId; e.g. with it set to "a" and an offer for "b", the
            // offer object is hidden and nothing else runs.
            if (!string.IsNullOrEmpty(SpecificProductId) && IAPProduct != null && IAPProduct.ID != SpecificProductId)
            {
                SpecialOfferGameObject.SetActive(false);
                return;
            }

            // With ShowDefaultOffer, the extras follow isSpecialOffer and the rest still runs.
            // Without it, the discount and timer stay on, and the button state follows "offer
            // running and not bought". The method stops when no offer runs.
            if (ShowDefaultOffer)
            {
                if (DiscountGameObject != null) DiscountGameObject.SetActive(isSpecialOffer);
                if (TimerObject != null) TimerObject.SetActive(isSpecialOffer);
                if (OldPriceObject != null) OldPriceObject.SetActive(isSpecialOffer);
            }
            else
            {
                if (DiscountGameObject != null) DiscountGameObject.SetActive(true);
                if (TimerObject != null) TimerObject.SetActive(true);

                SetButtonState(isSpecialOffer && !IAPProduct.IsPurchased);
                if (!isSpecialOffer) return;
            }

            if (IAPProduct == null)
            {
                SpecialOfferGameObject.SetActive(false);
                return;
            }

            // A direct cast: a product of another type throws InvalidCastException rather than
            // giving null.
            DefaultProduct defaultProduct = (DefaultProduct)IAPProduct;

            if (defaultProduct == null)
            {
                return;
            }

            OfferEndTime = specialOffer.GetEndTime();

            string ProductId = specialOffer.GetProduct().ID;

            // Reset first so only a callback from this query can mark a tutorial as active before
            // the condition reads it.
            tutorialIsActive = false;
            EventManager.IsAnyTutorialActive(OnTutorialIsActive);
            // The popup opens only when all hold: no tutorial reported, the cooldown allows it,
            // analytics is not in tutorial, the product is unbought, the "Hub_tutorial" pref is
            // non-zero and the static flag is unset.
            if (!tutorialIsActive && FullScreenOfferHandler.CanShowOffer() && !Analytics.AnalyticsManager.IsTutorial && !IAPProduct.IsPurchased && SecurePlayerPrefs.GetInt("Hub_tutorial") != 0 && !dontShowOffer)
            {
                // Set before the delayed call so another button reaching here within the 0.1 s
                // cannot queue a second popup.
                dontShowOffer = true;
                FullScreenOfferHandler.UpdateOfferCooldown();
                // Starting Offer, 0.1 seconds otherwise the button starts at half
                DOVirtual.DelayedCall(0.1f, delegate
                {
                    // Runs on unscaled time so the menu still opens while the time scale is zero.
                    MenuManager.Instance.OpenMenu(FullScreenPopup);
                }, true).SetUpdate(true);
            }

            if (defaultProduct != null)
            {
                defaultProduct.GetProductMetadata(SetProductInfo);
                button.Interactable = !defaultProduct.IsPurchased;

                if (Image != null && defaultProduct.Sprite != null)
                {
                    Image.sprite = defaultProduct.Sprite;
                }

                if (OldPriceObject != null)
                {
                    OldPriceObject.SetActive(true);
                }

                // The old price shown is that of the priciest DefaultProduct in the same group,
                // read from its store metadata.
                IAPProduct oldPriceProduct = GetMostExpensiveIAP(defaultProduct.ProductGroup);
                if (oldPriceProduct != null && OldPriceText != null)
                {
                    oldPriceProduct.GetProductMetadata((ProductMetadata meta) => { OldPriceText.text = meta.localizedPriceString; });
                }
            }

            string discountString = string.Empty;
            // DiscountText is written only when GetSpecialOfferDiscount reports a discount.
            if (DiscountText != null && IAPUtility.GetSpecialOfferDiscount(IAPProduct, out discountString))
            {
                DiscountText.text = discountString;
            }

            if (TimerText != null)
            {
                // Started by its string name, so StopCoroutine("UpdateTimerText") can stop it;
                // Unity also stops it when the object is deactivated.
                StartCoroutine("UpdateTimerText");
            }
        }

        private void OnTutorialIsActive()
        {
            tutorialIsActive = true;
        }

        private void EventManager_OnTutorialBecameActive()
        {
            if (dontShowOffer) MenuManager.Instance.CloseMenu(FullScreenPopup);
        }

        protected IEnumerator UpdateTimerText()
        {
            while (true)
            {
                // A negative gap means the offer ended and is clamped to zero.
                TimeSpan difference = OfferEndTime.Subtract(DateTime.UtcNow);
                if (difference.Ticks < 0) difference = new TimeSpan();

                // Only the Hours part is shown, not Days: 26 h 3 min 5 s left displays "02:03:05".
                TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", difference.Hours, difference.Minutes, difference.Seconds);

                // Real-time wait keeps the countdown ticking while the time scale is zero.
                yield return new WaitForSecondsRealtime(1f);
            }
        }

        /// <summary>
        /// Strict "&gt;" keeps the first of equal prices and never picks a price of zero or less.
        /// For prices 1.99, 4.99 and 4.99 the first 4.99 product is returned. It returns null when
        /// the group has no DefaultProduct with a positive price.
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

        /// <summary>
        /// Unlike the base, DisableObject toggles SpecialOfferGameObject instead of this object,
        /// and ButtonState.None changes nothing visual. Both cases still add or remove the
        /// OnPurchase listener below.
        /// </summary>
        public override void SetButtonState(bool value)
        {
            switch (ProductPurchaseState)
            {
                case ButtonState.DisableObject:
                    button.Interactable = value;
                    if (SpecialOfferGameObject != null)
                        SpecialOfferGameObject.SetActive(value);

                    if (SpecialOfferGameObject == null)
                        Debug.LogWarning("Special Offer GameObject is NULL");

                    break;
                case ButtonState.DisableInteractable:
                    button.Interactable = value;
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
