// Stand-in for Unity IAP's UnityEngine.Purchasing.Product, ProductCollection and PurchaseEventArgs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public partial class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        /// <summary>Listed by the store; buying it still answers unpaid unless a test approved it.</summary>
        public bool availableToPurchase { get; private set; }

        /// <summary>Null until a purchase approved by a test hands one out.</summary>
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public partial class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all
        {
            get { return products; }
        }

        /// <summary>Finds by id, then by store-specific id; null when there is none.</summary>
        public Product WithID(string id)
        {
            return Array.Find(products, p => p.definition.id == id)
                ?? Array.Find(products, p => p.definition.storeSpecificId == id);
        }
    }

    public partial class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
