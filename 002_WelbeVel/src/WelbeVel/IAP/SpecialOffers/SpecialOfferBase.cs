using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

using WelbeVel.Serialize;
using WelbeVel.IAP.Products;
using WelbeVel.IAP;
using WelbeVel.IAP.UI;

namespace WelbeVel.IAP.SpecialOffers
{
    /// <summary>
    /// Base script for a special offer.
    /// </summary>
    public abstract class SpecialOfferBase : ScriptableObject, IProduct
    {
        /// <summary>
        /// Special offer Id.
        /// </summary>
        [SerializeField]
        protected string id;
        /// <summary>
        /// SpecialOfferPlayerStats builds its PlayerPrefs key from this, so renaming an offer drops
        /// its saved queue.
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        public delegate void OfferEventHandler(SpecialOfferBase specialOffer, bool isSpecialOffer);
        /// <summary>
        /// Called when a new offer becomes available, gameobjects can override default offer using this handler.
        /// </summary>
        protected event OfferEventHandler onNewOffer;
        public event OfferEventHandler OnNewOffer
        {
            add
            {
                // A handler that is already subscribed is not added again, so it runs once per
                // event however often it subscribes.
                if (onNewOffer == null || !onNewOffer.GetInvocationList().Contains(value))
                {
                    onNewOffer += value;
                }
            }
            remove
            {
                onNewOffer -= value;
            }
        }

        /// <summary>
        /// IAPInfo for the application. Kept in an inspector for update when changing the application.
        /// </summary>
        [NonSerialized]
        public IAPInfo IAPInfo;

        /// <summary>
        /// Is a special offer currently available?
        /// </summary>
        public abstract bool IsSpecialOffer { get; protected set; }

        /// <summary>
        /// Call once on IAPManager_Init, configures dependencies.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Get the IAPProduct that is currently selected for this Special Offer.
        /// </summary>
        /// <returns>Returns the IAPProduct that is currently hotdeal</returns>
        public abstract IAPProduct GetProduct();

        /// <summary>
        /// A count rather than a flag, shared by every offer, so each AddOfferBlocker needs its own
        /// RemoveOfferBlocker before offers flow again.
        /// </summary>
        static int offerBlockerCount = 0;

        /// <summary>
        /// Block the delivery of new special offers.
        /// </summary>
        public static void AddOfferBlocker()
        {
            offerBlockerCount++;
        }
        
        /// <summary>
        /// Remove a special offer blocker.
        /// </summary>
        public static void RemoveOfferBlocker()
        {
            offerBlockerCount--;
        }

        public static bool SpecialOffersBlocked { get { return offerBlockerCount > 0; } }

        /// <summary>
        /// Is this IAPProduct bought? return was purchased, incase a null is provided we can assume it's bought.
        /// </summary>
        /// <param name="ProductIds"></param>
        /// <returns></returns>
        protected bool IsProductPurchased(List<string> ProductIds)
        {
            // A null list counts as purchased. An empty list does too, since the loop never clears
            // the result.
            if (ProductIds == null) { return true; }
            bool validResult = true;
            foreach (string id in ProductIds)
            {
                // One unpurchased id makes the result false, but every id is still checked.
                if (!IsProductPurchased(id) && validResult)
                {
                    validResult = false;
                }
            }
            return validResult;
        }

        /// <summary>
        /// Is this IAPProduct bought?
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns>was purchased, incase a null is provided we can assume it's bought.</returns>
        protected bool IsProductPurchased(string ProductId)
        {
            // An id with no known product counts as purchased, so it is never offered.
            IAPProduct iapProduct = IAPInfo.GetIAPProduct(ProductId);
            if (iapProduct == null) { return true; }
            return iapProduct.IsPurchased;
        }
        
        protected void CallNewOfferEvent(SpecialOfferBase specialOffer, bool isSpecialOffer)
        {
            if (onNewOffer != null)
            {
                onNewOffer(specialOffer, isSpecialOffer);
            }
        }
        
        /// <summary>
        /// Periodically called to check time and validity of offerings.
        /// </summary>
        public virtual void Update() { }

        /// <summary>
        /// Used to acquire the time the current offer ends.
        /// </summary>
        /// <returns></returns>
        public virtual DateTime GetEndTime() { return new DateTime(); }

        /// <summary>
        /// Get the IAPProduct that was bought for this Special Offer.
        /// </summary>
        /// <typeparam name="T">IAPProduct</typeparam>
        /// <returns>Returns the IAPProduct that was bought on this Special Offer.</returns>
        public IAPProduct GetProduct<T>() where T : IAPProduct
        {
            // A null product comes back as null. A product of another type throws
            // InvalidCastException.
            return (T)(GetProduct() as IAPProduct);
        }
    }
}
