// Stand-in for Unity IAP's UnityEngine.Purchasing interfaces IStoreListener, IStoreController, IExtensionProvider, IStoreExtension and IAppleExtensions.
using System;

namespace UnityEngine.Purchasing
{
    public partial interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public partial interface IStoreController
    {
        ProductCollection products { get; }
        /// <summary>
        /// Unity IAP's controller also has ConfirmPendingPurchase and FetchAdditionalProducts,
        /// which this stub leaves out.
        /// </summary>
        void InitiatePurchase(Product product);
    }

    public partial interface IStoreExtension
    {
    }

    public partial interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public partial interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
