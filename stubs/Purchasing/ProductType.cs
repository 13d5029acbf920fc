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
        Complete
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }
}
