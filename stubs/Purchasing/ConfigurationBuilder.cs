// Stand-in for Unity IAP's UnityEngine.Purchasing.ConfigurationBuilder and StandardPurchasingModule: collects the product definitions.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The purchasing module. This stand-in has no real store behind it.
    /// </summary>
    public partial class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public partial class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder(StandardPurchasingModule module)
        {
            this.module = module;
        }

        private readonly StandardPurchasingModule module;

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder(module);
        }

        /// <summary>The definitions added so far, in order; a repeated id replaces the earlier one.</summary>
        public IList<ProductDefinition> products
        {
            get { return definitions.AsReadOnly(); }
        }

        /// <summary>
        /// The stand-in store is none of the named stores, so the store-specific id is the id itself
        /// and the per-store ids are not used.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }
}
