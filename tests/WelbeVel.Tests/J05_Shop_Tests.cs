using BattleShip.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using WelbeVel.IAP.Products;
using Xunit;

namespace WelbeVel.Tests
{
    public class J05_Shop_Tests : GameTest
    {
        private readonly HardCurrencyProduct gems;
        private readonly CatalogueIAPManager manager;
        private string failMessage;
        private IAPProduct failProduct;
        private IAPProduct purchased;

        public J05_Shop_Tests()
        {
            gems = CatalogueIAPManager.Product<HardCurrencyProduct>("gems_small");
            gems.Amount = 100;
            manager = CatalogueIAPManager.Create(new IAPProduct[] { gems });
            manager.OnFail.AddListener((message, product) => { failMessage = message; failProduct = product; });
            manager.OnPurchase.AddListener(product => purchased = product);
            Account.Instance.MadePurchase = false; // the saved flag outlives a test
        }

        [Fact]
        public void BuyProduct_ThroughTheStartedStore_IsRefusedUnpaidAndGrantsNothing()
        {
            FrameLoop.Step(); // IAPManager.Start initializes the store with the catalogue
            int goldBefore = Account.Instance.HardCurrencyProperty.Property;
            PurchaseFailureReason? reason = null;
            gems.OnPurchaseFailed += r => reason = r;

            manager.BuyProduct("gems_small");

            Assert.Equal(PurchaseFailureReason.PurchasingUnavailable, reason);
            Assert.Same(gems, failProduct);
            Assert.Null(purchased);
            Assert.Equal(goldBefore, Account.Instance.HardCurrencyProperty.Property);
            Assert.False(Account.Instance.MadePurchase);
        }

        [Fact]
        public void ApprovedPurchase_WithRefusedReceipt_GrantsNothing()
        {
            FrameLoop.Step();
            int goldBefore = Account.Instance.HardCurrencyProperty.Property;

            StandInStore.ApproveNextPurchaseForTest();
            manager.BuyProduct("gems_small");

            Assert.Null(purchased);
            Assert.Null(failMessage);
            Assert.Equal(goldBefore, Account.Instance.HardCurrencyProperty.Property);
            Assert.False(Account.Instance.MadePurchase);
        }

        [Theory]
        [InlineData("unknown id", "Unrecognized product name")]
        [InlineData("negative index", "Unrecognized product index")]
        [InlineData("null product", "Unrecognized product")]
        [InlineData("not in the store", "not found or is not available")]
        [InlineData("store not started", "initialize failed")]
        public void BuyProduct_RefusesWhatItCannotSell(string what, string expected)
        {
            if (what != "store not started")
                FrameLoop.Step();

            var stranger = CatalogueIAPManager.Product<HardCurrencyProduct>("stranger");
            switch (what)
            {
                case "unknown id": manager.BuyProduct("no_such_pack"); break;
                case "negative index": manager.BuyProduct(-1); break;
                case "null product": manager.BuyProduct((IAPProduct)null); break;
                case "not in the store": manager.BuyProduct(stranger); break;
                case "store not started": manager.BuyProduct("gems_small"); break;
            }

            Assert.NotNull(failMessage);
            Assert.Contains(expected, failMessage);
            Assert.Null(purchased);
        }

        [Fact]
        public void Catalogue_LookupIgnoresCaseAndTypedListsMatchTheExactType()
        {
            var plain = CatalogueIAPManager.Product<DefaultProduct>("plain", "packs");
            var gold = CatalogueIAPManager.Product<HardCurrencyProduct>("gold", "packs");
            var shop = CatalogueIAPManager.Create(new IAPProduct[] { plain, gold, gems });

            Assert.Same(gold, shop.GetProduct("GOLD"));
            Assert.Null(shop.GetProduct("silver"));
            Assert.Equal(new IAPProduct[] { plain, gold }, shop.GetProductGroup("packs"));
            Assert.Equal(new DefaultProduct[] { plain }, shop.GetIAPProducts<DefaultProduct>());
            Assert.Equal(new IAPProduct[] { gold, gems }, shop.GetProducts("gems_small", "gold"));
        }
    }
}
