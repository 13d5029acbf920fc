// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductType, PurchaseProcessingResult, PurchaseFailureReason and InitializationFailureReason enums.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        UserCancelled,
        ProductUnavailable,
        ExistingPurchasePending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }
}
