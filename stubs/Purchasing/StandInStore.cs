// Stand-in for the app store behind Unity IAP (not a Unity API): answers every purchase unpaid unless a test approved it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store controller and extension provider handed to IStoreListener.OnInitialized.
    /// InitiatePurchase answers OnPurchaseFailed(product, PurchasingUnavailable). Only a test's own
    /// call to <see cref="ApproveNextPurchaseForTest"/> lets the next purchase through to
    /// ProcessPurchase, with a receipt made from that purchase; no setting, environment variable or
    /// start argument does. Restoring finds no purchases.
    /// </summary>
    public sealed partial class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static bool approveNextPurchase;

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, IList<ProductDefinition> definitions)
        {
            this.listener = listener;
            var list = new Product[definitions.Count];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = new Product(definitions[i], ProductMetadata.From(definitions[i]));
            }
            products = new ProductCollection(list);
        }

        /// <summary>For tests only: the next InitiatePurchase, on any stand-in store, goes through.</summary>
        public static void ApproveNextPurchaseForTest()
        {
            approveNextPurchase = true;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (!approveNextPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }

            approveNextPurchase = false;
            string transactionID = Guid.NewGuid().ToString("N");
            product.receipt = string.Format(CultureInfo.InvariantCulture,
                "{{\"Store\":\"StandInStore\",\"TransactionID\":\"{0}\",\"ProductID\":\"{1}\",\"Payload\":\"\"}}",
                transactionID, product.definition.storeSpecificId);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            if (this is T extension)
            {
                return extension;
            }
            return default(T);
        }

        /// <summary>Nothing was bought on this store, so nothing comes back; the callback gets true.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
