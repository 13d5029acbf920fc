using UnityEngine;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.Tests
{
    /// <summary>
    /// The game's IAPManager reading a catalogue built by the test: Resources holds no IAP asset here,
    /// so the catalogue the asset would hold is handed in before Awake.
    /// </summary>
    internal class CatalogueIAPManager : IAPManager
    {
        /// <summary>
        /// Builds the manager as a scene would (inactive, fields set, then activated, so Awake/Ini
        /// run), with the catalogue in place.
        /// </summary>
        public static CatalogueIAPManager Create(IAPProduct[] products, SpecialOfferBase[] offers = null)
        {
            var info = ScriptableObject.CreateInstance<IAPInfo>();
            info.IAPProducts = products;
            info.SpecialOffers = offers ?? new SpecialOfferBase[0];
            foreach (SpecialOfferBase offer in info.SpecialOffers)
                offer.IAPInfo = info;

            var go = new GameObject("IAPManager");
            go.SetActive(false);
            var manager = go.AddComponent<CatalogueIAPManager>();
            manager.IAPProductsData = info;
            // The store connection is static so it outlives one manager; each test starts its own.
            m_StoreController = null;
            m_StoreExtensionProvider = null;
            go.SetActive(true);
            return manager;
        }

        public static T Product<T>(string id, string group = "") where T : IAPProduct
        {
            T product = ScriptableObject.CreateInstance<T>();
            product.ID = id;
            product.GlobalPlatformId = "com.welbevel." + id;
            product.ProductGroup = group;
            return product;
        }
    }
}
