using UnityEngine;

namespace WelbeVel.IAP.Products
{
    /// <summary>
    /// A product shown in the shop with its own sprite, title and prices. Concrete products override
    /// ProductPurchase with what they grant.
    /// </summary>
    public partial class DefaultProduct : IAPProduct
    {
        [Header("Shop")]
        public Sprite Sprite;
        public string Titel = string.Empty;

        /// <summary>
        /// Localization term of the title; empty to use Titel.
        /// </summary>
        [I2.Loc.TermsPopup]
        public string LocalizedTitle = string.Empty;

        /// <summary>
        /// The real-money price in the catalogue, used to order products and find the most
        /// expensive one of a group.
        /// </summary>
        public float Price;

        /// <summary>
        /// Price in gems when the product is bought with IAP currency instead of through the store.
        /// </summary>
        public int IAPCurrencyPrice;

        public bool ShowInShop = true;

        public virtual bool CanShowInShop()
        {
            return ShowInShop;
        }

        /// <summary>
        /// Without anything of its own to grant, the purchase only asks for the game to be saved.
        /// </summary>
        protected override void ProductPurchase()
        {
            EventManager.SaveIAPPurchase();
        }
    }
}
