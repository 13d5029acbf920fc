using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP.Products
{
    /// <summary>
    /// A store product as listed in the IAPInfo catalogue. IAPManager registers it with the store
    /// under GlobalPlatformId, attaches the store's Product once the store is initialized, and calls
    /// OnProductPurchase when a purchase has been paid for.
    /// </summary>
    public abstract partial class IAPProduct : ScriptableObject, IProduct
    {
        [SerializeField] protected string id = string.Empty;

        /// <summary>
        /// The id the game looks the product up by.
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        [Header("Store")]
        /// <summary>
        /// The id registered with the store, used when no platform id is given for a store.
        /// </summary>
        public string GlobalPlatformId = string.Empty;
        public PlatformId[] platformIds = new PlatformId[0];
        public ProductType productType = ProductType.Consumable;

        /// <summary>
        /// Products of one group are alternatives of each other (IAPManager.GetProductGroup).
        /// </summary>
        public string ProductGroup = string.Empty;

        /// <summary>
        /// The store's product, set by IAPManager.OnInitialized; null until the store knows it.
        /// </summary>
        [NonSerialized] public Product product;

        /// <summary>
        /// Raised after the product's own purchase handler has run.
        /// </summary>
        public event Action OnPurchase;

        /// <summary>
        /// Raised when the store reports that buying this product failed.
        /// </summary>
        public event Action<PurchaseFailureReason> OnPurchaseFailed;

        [NonSerialized] protected List<Action<ProductMetadata>> pendingMetadata = new List<Action<ProductMetadata>>();

        /// <summary>
        /// Only a non-consumable or subscription the game has granted (OnProductPurchase, after a
        /// validated receipt or a payment in game currency) counts as purchased, as the device's
        /// PlayerPrefs remember it (a New Game's SecurePlayerPrefs.DeleteAll leaves them, so NewGame
        /// grants owned products again); a store receipt alone does not. A consumable can always be
        /// bought again.
        /// </summary>
        public virtual bool IsPurchased
        {
            get
            {
                return productType != ProductType.Consumable && PlayerPrefs.GetInt("IAPPurchased_" + id, 0) == 1;
            }
        }

        /// <summary>
        /// Grants what the product holds, remembers a non-consumable or subscription as owned, then
        /// tells the listeners.
        /// </summary>
        public void OnProductPurchase()
        {
            ProductPurchase();

            if (productType != ProductType.Consumable)
                PlayerPrefs.SetInt("IAPPurchased_" + id, 1);

            if (OnPurchase != null)
                OnPurchase();
        }

        /// <summary>
        /// What this product grants.
        /// </summary>
        protected abstract void ProductPurchase();

        public virtual void OnFailPurchaseProductEvent(PurchaseFailureReason failureReason)
        {
            if (OnPurchaseFailed != null)
                OnPurchaseFailed(failureReason);
        }

        /// <summary>
        /// Hands the store's metadata (localized price, title, description) to the callback: at once
        /// when the store product is known, otherwise once IAPManager has initialized it.
        /// </summary>
        public void GetProductMetadata(Action<ProductMetadata> callback)
        {
            if (callback == null)
                return;

            if (product != null && product.metadata != null)
            {
                callback(product.metadata);
                return;
            }

            if (pendingMetadata == null)
                pendingMetadata = new List<Action<ProductMetadata>>();

            pendingMetadata.Add(callback);
        }

        /// <summary>
        /// Called by IAPManager once the store product is attached; answers the metadata requests
        /// made before that.
        /// </summary>
        public virtual void Initialize()
        {
            if (product == null || product.metadata == null || pendingMetadata == null)
                return;

            Action<ProductMetadata>[] waiting = pendingMetadata.ToArray();
            pendingMetadata.Clear();

            foreach (Action<ProductMetadata> callback in waiting)
                callback(product.metadata);
        }
    }
}
