// Stand-in for Unity IAP's UnityEngine.Purchasing.UnityPurchasing: starts the stand-in store (StandInStore) for a listener.
namespace UnityEngine.Purchasing
{
    public static partial class UnityPurchasing
    {
        /// <summary>
        /// Answers at once: OnInitialized with a store holding one product per definition, or
        /// OnInitializeFailed(NoProductsAvailable) when the builder has none.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            var store = new StandInStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }
}
