/*
 * An asset that holds the IAP settings flags and the arrays of products and special offers.
 * LoadIAPInfo loads it from Resources, and the lookup methods then filter those arrays by ID, by
 * group or by exact runtime type. Each lookup returns null when its array is null. On an empty
 * array, the single-item lookups give null and the list lookups give empty results.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.IAP
{
    [Serializable]
    public class IAPInfo : ScriptableObject
    {
        public const string FileName = "IAP";
        public const string SavePath = "Assets/Resources/WelbeVel/";

        public bool ShowDebugLogs = false;
        public bool TestMode = false;
        public int TestVersion = 0;

        public IAPProduct[] IAPProducts = new IAPProduct[0];
        public SpecialOfferBase[] SpecialOffers = new SpecialOfferBase[0];

        /// <summary>
        /// Loads the asset from Resources/WelbeVel/IAP, matching SavePath and FileName; returns
        /// null if it was never created there.
        /// </summary>
        public static IAPInfo LoadIAPInfo()
        {
            return (IAPInfo)Resources.Load("WelbeVel/" + FileName, typeof(IAPInfo));
        }

        #region IAPInfo  Methods

        /// <summary>
        /// The match ignores case, so "Gems_Pack" finds an entry with ID "gems_pack". The first
        /// match is returned, or null if none matches. The id must not be null, because ToLower is
        /// called on it.
        /// </summary>
        public IAPProduct GetIAPProduct(string id)
        {
            if (IAPProducts == null) return null;

            id = id.ToLower();

            return Array.Find(IAPProducts, (a) => a.ID.ToLower() == id);
        }

        /// <summary>
        /// Unlike GetIAPProduct, this compares IDs with exact case. Results follow the order of
        /// IAPProducts, not of ids, and a repeated id does not add the same product twice.
        /// </summary>
        public List<IAPProduct> GetAllProducts(params string[] ids)
        {
            if (IAPProducts == null) return null;

            List<IAPProduct> products = new List<IAPProduct>();
            int length = IAPProducts.Length;

            for (int i = 0; i < length; ++i)
            {
                if (Array.Exists(ids, (a) => a == IAPProducts[i].ID))
                {
                    products.Add(IAPProducts[i]);
                }
            }

            return products;
        }

        public IAPProduct[] GetProductGroup(string groupName)
        {
            if (IAPProducts == null) return null;

            // The group name must match exactly. The result is an empty array if no product
            // matches.
            return Array.FindAll(IAPProducts, (a) => a.ProductGroup == groupName);
        }

        /// <summary>
        /// The exact type comparison leaves out subclasses. GetIAPProducts&lt;DefaultProduct&gt;()
        /// skips SpecialOfferProduct entries even though they derive from DefaultProduct.
        /// </summary>
        public List<T> GetIAPProducts<T>() where T : IAPProduct
        {
            if (IAPProducts == null) return null;

            List<T> iaps = new List<T>();

            foreach (var item in IAPProducts)
                if (item.GetType() == typeof(T)) iaps.Add((T)item);

            return iaps;
        }

        /// <summary>
        /// This lookup is case-sensitive, unlike GetIAPProduct.
        /// </summary>
        public SpecialOfferBase GetSpecialOffer(string id)
        {
            if (SpecialOffers == null) return null;

            return Array.Find(SpecialOffers, (a) => a.ID == id);
        }

        /// <summary>
        /// Uses the same exact-type rule as GetIAPProducts.
        /// </summary>
        public T[] GetSpecialOffers<T>() where T : SpecialOfferBase
        {
            if (SpecialOffers == null) return null;

            List<T> offers = new List<T>();

            foreach (var item in SpecialOffers)
                if (item.GetType() == typeof(T)) offers.Add((T)item);

            return offers.ToArray();
        }

        #endregion
    }
}
