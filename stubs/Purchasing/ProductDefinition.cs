// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductDefinition and ProductMetadata.
namespace UnityEngine.Purchasing
{
    public partial class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    /// <summary>
    /// What the store tells about a product. No store answers here, so the title is the product id,
    /// the description its type, and there is no price: an empty price text and a price of 0.
    /// </summary>
    public partial class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            this.localizedPrice = localizedPrice;
        }

        internal static ProductMetadata From(ProductDefinition definition)
        {
            return new ProductMetadata(string.Empty, definition.id, definition.type.ToString(), 0m);
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public decimal localizedPrice { get; private set; }

        /// <summary>No store answers here, so there is no currency.</summary>
        public string isoCurrencyCode { get { return string.Empty; } }
    }
}
