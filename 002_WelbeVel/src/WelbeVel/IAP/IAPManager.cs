/*
 * Wraps Unity IAP so the game buys, restores and validates products described by an IAPInfo asset.
 * IAPInfo is loaded lazily and is the source for every product and special-offer lookup. In normal
 * mode Start builds the store configuration from the products' platform IDs and hands this
 * listener to UnityPurchasing. OnInitialized then stores the shared static controller and attaches
 * each store Product to its IAPProduct. A BuyProduct call goes through the store, comes back in
 * ProcessPurchase or OnPurchaseFailed, and ends in ProductPurchase or FailPurchaseProduct, both of
 * which raise the public UnityEvents. In TestMode the store is skipped and purchases are granted
 * at once.
 */
using UnityEngine.Events;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;
using System;
using WelbeVel;

namespace WelbeVel.IAP
{
	/// <summary>
	/// Serializable UnityEvent subclasses, so listeners can be set in the Inspector; the fail event
	/// carries the message and the product, which may be null.
	/// </summary>
	[Serializable]
	public class OnProductPurchaseEvent : UnityEvent<IAPProduct> { }
	[Serializable]
	public class OnFailPurchaseProductEvent : UnityEvent<string, IAPProduct> { }
	[Serializable]
	public class OnInitializeFailEvent : UnityEvent<string> { }

	public class IAPManager : Singleton<IAPManager>, IStoreListener
	{
		/// <summary>
		/// Static, so every IAPManager instance shares one store connection; both fields are set
		/// only in OnInitialized, and IsInitialized needs both.
		/// </summary>
		protected static IStoreController m_StoreController;
		protected static IExtensionProvider m_StoreExtensionProvider;

		public OnProductPurchaseEvent OnPurchase = new OnProductPurchaseEvent();
		public OnFailPurchaseProductEvent OnFail = new OnFailPurchaseProductEvent();
		public OnInitializeFailEvent OnInitializeFail = new OnInitializeFailEvent();

		protected IAPInfo IAPInfo;

		/// <summary>
		/// Loads IAPInfo on first access; if loading yields null, an empty ScriptableObject
		/// instance is used in its place, so later reads see that empty data rather than trying the
		/// load again.
		/// </summary>
		protected IAPInfo IAPProductsData
		{
			get
			{
				if (IAPInfo == null)
					IAPInfo = WelbeVel.IAP.IAPInfo.LoadIAPInfo() ?? ScriptableObject.CreateInstance<IAPInfo>();

				return IAPInfo;
			}
			set
			{
				IAPInfo = value;
			}
		}

		public bool TestMode
		{
			get
			{
				if (IAPProductsData == null)
					return false;

				return IAPProductsData.TestMode;
			}
		}

		public int TestVersion
		{
			get
			{
				if (IAPProductsData == null)
					return 0;

				return IAPProductsData.TestVersion;
			}
		}

		protected bool dataLoaded;

		public IAPProduct GetProduct(string id)
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetIAPProduct(id);
        }

        public IAPProduct[] GetProductGroup(string groupName)
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetProductGroup(groupName);
        }

        public IAPProduct[] GetAllProducts()
        {
            if(IAPProductsData == null)
                return null;

            return IAPProductsData.IAPProducts;
        }

        public List<IAPProduct> GetProducts(params string[] ids)
        {
            if(IAPProductsData == null)
                return null;

            return IAPProductsData.GetAllProducts(ids);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when the product exists but is not a T; a
        /// null lookup result passes through as null.
        /// </summary>
        public T GetProduct<T>(string id) where T : IAPProduct
        {
            return (T)GetProduct(id);
        }

        public List<T> GetIAPProducts<T>() where T : IAPProduct
        {
            if(IAPProductsData == null)
                return null;

            return IAPProductsData.GetIAPProducts<T>();
        }

        public IAPProduct[] GetIAPProducts()
        {
            return IAPProductsData.IAPProducts;
        }

        public SpecialOfferBase GetSpecialOffer(string id)
        {
            if(IAPProductsData == null)
                return null;

            return IAPProductsData.GetSpecialOffer(id);
        }

        public T GetSpecialOffer<T>(string id) where T : SpecialOfferBase
        {
            return (T)GetSpecialOffer(id);
        }

        public T[] GetSpecialOffers<T>() where T : SpecialOfferBase
        {
            if(IAPProductsData == null)
                return null;

            return IAPProductsData.GetSpecialOffers<T>();
        }

		public SpecialOfferBase[] GetSpecialOffers()
		{
            if(IAPProductsData == null)
                return null;

            return IAPProductsData.SpecialOffers;
		}

        /// <summary>
        /// Resolves the ID to an array index and hands off to BuyProduct(int), which hands off to
        /// BuyProduct(IAPProduct); an unknown ID is reported through FailPurchaseProduct.
        /// </summary>
        public void BuyProduct(string productId)
        {
            if(IAPProductsData.IAPProducts == null) {
                return;
            }

            int productIndex = Array.FindIndex(IAPProductsData.IAPProducts, p => p.ID == productId);

            if(productIndex < 0) {
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product name: " + productIndex);
                return;
            }

            BuyProduct(productIndex);
        }

        public void BuyProduct(int index)
        {
            // A negative index, such as -1 from a failed lookup, is reported as a failure instead
            // of indexing the array.
            if(IAPProductsData.IAPProducts == null || index < 0) {
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product index: " + index);
                return;
            }

            BuyProduct(IAPProductsData.IAPProducts[index]);
        }

        public void BuyProduct(IAPProduct iapProduct)
        {
            if(iapProduct == null) {
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product");
                return;
            }

            // TestMode grants the product at once through ProductPurchase, with no store call and
            // no receipt.
            if(IAPProductsData.TestMode) {
                ProductPurchase(iapProduct);
            }
            else {
                try {
                    if(IsInitialized()) {
                        // The store knows products by GlobalPlatformId, the same ID registered in
                        // InitializePurchasing; the outcome of InitiatePurchase arrives later in
                        // ProcessPurchase or OnPurchaseFailed.
                        Product product = m_StoreController.products.WithID(iapProduct.GlobalPlatformId);
                        if(product != null && product.availableToPurchase) {
                            m_StoreController.InitiatePurchase(product);
                        }
                        else {
                            FailPurchaseProduct("FAIL. Not purchasing product, either is not found or is not available for purchase ", iapProduct);
                        }
                    }
                    else {
                        FailPurchaseProduct("In App Purchase initialize failed");
                    }
                }
                catch(Exception e) {
                    FailPurchaseProduct("FAIL. Exception during purchase " + e, iapProduct);
                }
            }
        }

        /// <summary>
        /// Restore works only on iOS and macOS, through the Apple extension; restored transactions
        /// arrive through ProcessPurchase like new purchases.
        /// </summary>
        public void RestorePurchases()
        {
            if(!IsInitialized()) {
                FailPurchaseProduct("RestorePurchases FAIL. Not initialized");
                return;
            }

            if(Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer) {

                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                });
            }
            else {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Gives each special offer the shared product data and initializes it, but only when
        /// product data is available.
        /// </summary>
        protected override void Ini()
        {
            if(IAPProductsData != null) {
                InitializeSpecialOffer();
            }
        }

		protected virtual void Start()
		{
			// Store setup runs only when no controller exists yet and TestMode is off, so a second
			// instance reuses the static connection.
			if (IAPProductsData != null && m_StoreController == null && !IAPProductsData.TestMode)
				InitializePurchasing ();
		}

		protected bool IsInitialized()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

        protected virtual void InitializeSpecialOffer()
        {
            if(IAPProductsData.SpecialOffers == null)
                return;

            for(int i = 0; i < IAPProductsData.SpecialOffers.Length; i++) {
                SpecialOfferBase s = IAPProductsData.SpecialOffers[i];
                if(s == null) continue;

                // The offer receives the IAPInfo before Initialize is called.
                s.IAPInfo = IAPProductsData;
                s.Initialize();
            }
        }

        /// <summary>
        /// Registers every non-null product under its GlobalPlatformId with per-store IDs;
        /// UnityPurchasing.Initialize answers asynchronously through OnInitialized or
        /// OnInitializeFailed.
        /// </summary>
        protected virtual void InitializePurchasing()
		{
			if (IsInitialized())
				return;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            if(IAPProductsData == null)
                return;

            if(IAPProductsData.IAPProducts == null)
                return;

            foreach (IAPProduct iapProduct in IAPProductsData.IAPProducts)
			{
				if (iapProduct == null)
					continue;

				builder.AddProduct(iapProduct.GlobalPlatformId, iapProduct.productType, GetIDs(iapProduct.platformIds));
			}

			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Maps each PlatformId to the matching Unity store name. For example, an Android entry
		/// with ID "gems_10" is added as gems_10 for GooglePlay. Platforms outside the three cases
		/// are skipped.
		/// </summary>
		protected IDs GetIDs(PlatformId[] IAPIds)
		{
			IDs p = new IDs();
			foreach(PlatformId id in IAPIds) {
				switch(id.Platform) {
					case Platform.Android: p.Add(id.Id, GooglePlay.Name); break; // GooglePlay
					case Platform.Iphone: p.Add(id.Id, AppleAppStore.Name); break; // AppleAppStore
					case Platform.WindowsPhone: p.Add(id.Id, WinRT.Name); break; // WinRT
				}
			}

			return p;
		}

		/// <summary>
		/// Grants a purchase in a set order: the product's own handler first, then OnPurchase
		/// listeners, then analytics (skipped in TestMode), then the account purchase flag.
		/// </summary>
		protected virtual void ProductPurchase(IAPProduct product)
		{
			if (IAPProductsData.ShowDebugLogs)
				Debug.Log("-------- Purchasing product: " + product.GlobalPlatformId + " --------");

			product.OnProductPurchase();

			if (OnPurchase != null)
				OnPurchase.Invoke(product);
			
            if(!IAPProductsData.TestMode) {
                AnalyticsFacilitator.LogPurchase(product.ID);
            }
            Account.Instance.MadePurchase = true;

            // LogTransaction reads lastID instead of taking the product, so the ID has to be
            // stored before the metadata request is made.
            lastID = product.ID;
            product.GetProductMetadata(LogTransaction);
		}

        string lastID;

        public virtual void LogTransaction(ProductMetadata metadata)
        {
            Analytics.AnalyticsManager.CreateEvent(Analytics.AnalyticsEventType.Purchase, lastID);
        }

        /// <summary>
        /// Single failure path: logs only when ShowDebugLogs is set, then notifies OnFail listeners
        /// with the message and the product, or null.
        /// </summary>
        protected virtual void FailPurchaseProduct(string errorMessage, IAPProduct product = null)
        {
            if(IAPProductsData.ShowDebugLogs) {
                if(product != null) {
                    Debug.Log("--- FailPurchaseProduct:" + errorMessage + " product: " + product.GlobalPlatformId + " --------");
                }
                else {
                    Debug.Log("--- FailPurchaseProduct:" + errorMessage + "--------");
                }
            }

            if(OnFail != null)
                OnFail.Invoke(errorMessage, product);
        }

        public virtual void InitializeFail(string errorMessage)
        {
            // An empty reason falls back to a generic log line; the listeners still receive the
            // original string.
            if(errorMessage != string.Empty)
                Debug.Log("Initialize failed. FailureReason:" + errorMessage);
            else
                Debug.Log("In App Purchase initialize failed");

            if(OnInitializeFail != null)
                OnInitializeFail.Invoke(errorMessage);
        }

        /// <summary>
        /// Receipts are checked with CrossPlatformValidator outside the editor only. A receipt that
        /// throws IAPSecurityException grants nothing. Valid purchases are matched back to an
        /// IAPProduct by GlobalPlatformId.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
            bool validPurchase = true;

            if(!Application.isEditor) { // Disable the google validation for the editor
                var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

                try {
                    var result = validator.Validate(args.purchasedProduct.receipt);
                    Debug.Log("Receipt is valid. Contents:");
                    foreach(IPurchaseReceipt productReceipt in result) {
                        Debug.Log(productReceipt.productID);
                        Debug.Log(productReceipt.purchaseDate);
                        Debug.Log(productReceipt.transactionID);
                    }

                }
                catch(IAPSecurityException) {
                    Debug.Log("Invalid receipt, not unlocking content");
                    validPurchase = false;
                }

            }

            if(validPurchase) {
                // A store ID with no matching IAPProduct is reported as a failure and is not
                // granted.
                IAPProduct p = Array.Find(IAPProductsData.IAPProducts, _p => _p.GlobalPlatformId == args.purchasedProduct.definition.id);
                if(p != null) {
                    ProductPurchase(p);
                }
                else {
                    FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product: " + args.purchasedProduct.definition.id);
                }
            }

			// Return a flag indicating whether this product has completely been received, or if the application needs
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still
			// saving purchased products to the cloud, and when that save is delayed.
			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Reads the static controller directly, so it needs a completed initialization.
		/// </summary>
		public void LogProductReceipts()
		{
			foreach (var product in m_StoreController.products.all)
			{
				Debug.Log(product.receipt);
			}
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// The failure is reported even when no IAPProduct matches; in that case p is null and
			// only the generic fail path runs.
			IAPProduct p = Array.Find(IAPProductsData.IAPProducts, _p => _p.GlobalPlatformId == product.definition.id);

			if (p != null)
				p.OnFailPurchaseProductEvent(failureReason);

			FailPurchaseProduct("Fail to purchase product. PurchaseFailureReason: " + failureReason, p);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			if (IAPProductsData.ShowDebugLogs)
				
                Debug.Log("OnInitialized: PASS");

			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;

			// Only products the store returned are linked and initialized; products it does not
			// know keep a null product.
			foreach (IAPProduct iapProduct in IAPProductsData.IAPProducts)
			{
				if (iapProduct == null) continue;

				Product product = controller.products.WithID(iapProduct.GlobalPlatformId);
				if (product != null)
				{
					iapProduct.product = product;
					iapProduct.Initialize();
				}
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
            InitializeFail(error.ToString());
		}

        /// <summary>
        /// Advances every non-null special offer once per frame; this is the only place offers get
        /// their Update calls.
        /// </summary>
        protected void Update()
        {
            if(IAPProductsData != null && IAPProductsData.SpecialOffers != null) {
                for(int i = 0; i < IAPProductsData.SpecialOffers.Length; i++) {
                    SpecialOfferBase s = IAPProductsData.SpecialOffers[i];

                    if(s != null)
                        s.Update();
                }
            }
        }
    }
}
