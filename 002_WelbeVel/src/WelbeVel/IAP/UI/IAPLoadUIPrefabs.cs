/*
 * Builds a shop list at start-up. It reads every product from IAPManager and keeps the
 * DefaultProduct ones whose CanShowInShop returns true and that pass the optional type filter. It
 * then sorts them and instantiates one Prefab copy per product under SpawnParent. Start drives the
 * whole flow and calls the virtual OrderList and CreateButtons, so subclasses can change the
 * sorting or how buttons are created. Each created button component is appended to
 * currentProducts, which subclasses read afterwards.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using System.Linq;
using WelbeVel.IAP.Products;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.IAP.UI {
    public class IAPLoadUIPrefabs : MonoBehaviour {

        /// <summary>
        /// Type names that Start resolves with Type.GetType; a name that does not resolve gives a
        /// null entry. An empty array turns type filtering off.
        /// </summary>
        [IAPType]
        public string[] Types;
        public OrderPropertyType OrderProperty;
        public OrderByType OrderBy;
        public GameObject Prefab;
        public Transform SpawnParent;

        public enum OrderPropertyType {
            Price,
            Name,
            Id
        }

        public enum OrderByType {
            Ascend,
            Descend
        }

        /// <summary>
        /// Filled in creation order by CreateIAPButton, and it can hold null when a spawned prefab
        /// has no IAPButtonDefault.
        /// </summary>
        protected List<IAPButtonDefault> currentProducts = new List<IAPButtonDefault>();
        public List<IAPButtonDefault> CurrentProducts {
            get {
                return currentProducts;
            }
        }

        protected virtual void Start() {
            // Without a prefab nothing is built and currentProducts stays empty.
            if (Prefab == null) {
                Debug.LogError("IAPButtonPrefab is NULL");
                return;
            }

            if (SpawnParent == null) {
                SpawnParent = transform;
            }

            Type[] types = new Type[Types.Length];
            for (int i = 0; i < Types.Length; i++) {
                types[i] = Type.GetType(Types[i]);
            }

            IAPProduct[] products = IAPManager.Instance.GetAllProducts();
            List<DefaultProduct> filteredProducts = new List<DefaultProduct>();
            foreach (IAPProduct product in products) {
                DefaultProduct dProduct = product as DefaultProduct;
                if (dProduct != null && dProduct.CanShowInShop()) {
                    // With no Types every showable product passes; otherwise the product's runtime
                    // type must be found among the resolved types.
                    if (Types.Length == 0) {
                        filteredProducts.Add(dProduct);
                    } else if (UtilityFunctions.Contains(types, product.GetType())) {
                        filteredProducts.Add(dProduct);
                    }
                }
            }

            // OrderList re-sorts this price-sorted list. Because LINQ OrderBy is stable, products
            // that tie on OrderProperty keep this price order, so two products with the same name
            // stay cheapest-first when ascending.
            switch (OrderBy) {
                case OrderByType.Ascend:
                filteredProducts = filteredProducts.OrderBy(x => x.Price).ToList();
                break;
                case OrderByType.Descend:
                filteredProducts = filteredProducts.OrderByDescending(x => x.Price).ToList();
                break;
            }
            filteredProducts = OrderList(filteredProducts);

            CreateButtons(filteredProducts);
        }

        /// <summary>
        /// Returns a new sorted list for the OrderBy and OrderProperty pair; an unmatched enum
        /// value falls through and returns the input list as is. Name sorts on the Unity object
        /// name, not on ID.
        /// </summary>
        protected virtual List<DefaultProduct> OrderList(List<DefaultProduct> products) {
            switch (OrderBy) {
                case OrderByType.Ascend:
                switch(OrderProperty) {
                    case OrderPropertyType.Price:
                    return products.OrderBy(x => x.Price).ToList();
                    case OrderPropertyType.Name:
                    return products.OrderBy(x => x.name).ToList();
                    case OrderPropertyType.Id:
                    return products.OrderBy(x => x.ID).ToList();
                }
                break;
                case OrderByType.Descend:
                switch(OrderProperty) {
                    case OrderPropertyType.Price:
                    return products.OrderByDescending(x => x.Price).ToList();
                    case OrderPropertyType.Name:
                    return products.OrderByDescending(x => x.name).ToList();
                    case OrderPropertyType.Id:
                    return products.OrderByDescending(x => x.ID).ToList();
                }
                break;
            }

            return products;
        }

        protected virtual void CreateButtons(List<DefaultProduct> products) {
            foreach (var product in products) {
                if (product != null) {
                    CreateIAPButton(product);
                }
            }
        }

        protected virtual void CreateIAPButton(IAPProduct product) {
            // The clone is named after the product ID and activated, so a prefab stored inactive
            // still shows.
            var temp = Instantiate(Prefab.gameObject, SpawnParent);
            temp.name = product.ID;
            temp.SetActive(true);
            var productPrefab = temp.GetComponent<IAPButtonDefault>();
            // Falls back to a search of the children that includes inactive ones when the root has
            // no IAPButtonDefault.
            if (productPrefab == null) {
                productPrefab = temp.GetComponentInChildren<IAPButtonDefault>(true);
            }
            if (productPrefab != null) {
                productPrefab.SetProduct(product);
                productPrefab.gameObject.SetActive(true);
            }
            // Added even when null, so entries line up with the order in which products were
            // created.
            currentProducts.Add(productPrefab);
        }

    }

}
