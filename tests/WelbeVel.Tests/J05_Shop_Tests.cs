/*
 * Builds a three-product catalogue (gems, a subscription and a ship) and a CatalogueIAPManager
 * whose fail and purchase events are recorded in fields. It also creates an Account object that
 * names the premium subscription. Each fact then drives one path: a store that can't sell, an
 * approved purchase whose receipt is refused, buying a ship with gems, rejected product arguments,
 * and catalogue lookups. Most facts step one frame first so that IAPManager.Start initializes the
 * store. The store-not-started case skips that step.
 */
using BattleShip.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using WelbeVel.Garage;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the constructor runs again and each fact gets
    /// a new catalogue and manager.
    /// </summary>
    public class J05_Shop_Tests : ShipsGameTest
    {
        private readonly HardCurrencyProduct gems;
        private readonly SubscriptionProduct premium;
        private readonly ShipProduct frigate;
        private readonly CatalogueIAPManager manager;
        /// <summary>
        /// These stay null unless OnFail or OnPurchase fires, so an Assert.Null on them proves the
        /// event never happened.
        /// </summary>
        private string failMessage;
        private IAPProduct failProduct;
        private IAPProduct purchased;

        public J05_Shop_Tests()
        {
            gems = CatalogueIAPManager.Product<HardCurrencyProduct>("gems_small");
            gems.Amount = 100;
            premium = CatalogueIAPManager.Product<SubscriptionProduct>("premium");
            premium.productType = ProductType.Subscription;
            frigate = CatalogueIAPManager.Product<ShipProduct>("frigate");
            frigate.productType = ProductType.NonConsumable;
            frigate.ShipName = "Frigate";
            frigate.IAPCurrencyAmount = 10;
            // An empty ammo list means the ship grants no extra ammo with the purchase.
            frigate.AdditionalAmmo = new ShipProduct.AmmoType[0];
            manager = CatalogueIAPManager.Create(new IAPProduct[] { gems, premium, frigate });
            manager.OnFail.AddListener((message, product) => { failMessage = message; failProduct = product; });
            manager.OnPurchase.AddListener(product => purchased = product);
            // The Frigate is registered as a level-required ship, so it can be unlocked by a
            // purchase.
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("Frigate", UnlockType.LevelRequired));
            // The account as the scene holds it, naming the premium subscription.
            var accountObject = new GameObject("Account");
            // The object is kept inactive while PremiumProductIds is set, so the Account's Awake
            // already sees "premium".
            accountObject.SetActive(false);
            accountObject.AddComponent<Account>().PremiumProductIds = new[] { "premium" };
            accountObject.SetActive(true);
            Account.Instance.MadePurchase = false; // the saved flag outlives a test
        }

        [Fact]
        public void BuyProduct_ThroughTheStartedStore_IsRefusedUnpaidAndGrantsNothing()
        {
            FrameLoop.Step(); // IAPManager.Start initializes the store with the catalogue
            int goldBefore = Account.Instance.HardCurrencyProperty.Property;
            PurchaseFailureReason? reason = null;
            // The product's own failure event is checked alongside the manager's OnFail, which
            // records failProduct.
            gems.OnPurchaseFailed += r => reason = r;

            manager.BuyProduct("gems_small");

            // An unavailable store reports PurchasingUnavailable to both listeners and leaves gold
            // and MadePurchase unchanged.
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

            // The store approves the next purchase, but the receipt is refused, so nothing is
            // granted and OnFail is not raised either.
            StandInStore.ApproveNextPurchaseForTest();
            manager.BuyProduct("gems_small");

            Assert.Null(purchased);
            Assert.Null(failMessage);
            Assert.Equal(goldBefore, Account.Instance.HardCurrencyProperty.Property);
            Assert.False(Account.Instance.MadePurchase);
        }

        [Fact]
        public void RefusedReceipts_OwnNoSubscriptionOrShip_NoPremiumNoAdRemoval_AlsoOnTheNextStart()
        {
            FrameLoop.Step();

            // Each product is approved and bought in turn; hasReceipt shows that the store holds
            // it even though the purchase is not counted.
            foreach (IAPProduct product in new IAPProduct[] { premium, frigate })
            {
                StandInStore.ApproveNextPurchaseForTest();
                manager.BuyProduct(product);
                Assert.True(product.product.hasReceipt); // the store holds it, the validator refused it
            }
            Assert.False(premium.IsPurchased || frigate.IsPurchased || Account.Instance.IsPremium);

            // The next start (scene 0, then scene 1, whose InitializeGame turns ads off for an owned product).
            Database.Instance.StoryQuestline = ScriptableObject.CreateInstance<StoryQuestline>();
            // Boot and Initialize replay the next start, which must keep CanShowAd at 1 and still
            // find nothing owned.
            Assert.Equal("1", Program.Boot(900));
            Assert.Equal("Hub", Program.Initialize(900));
            Assert.Equal(1, SecurePlayerPrefs.GetInt("CanShowAd", 1));
            Assert.False(premium.IsPurchased || frigate.IsPurchased || Account.Instance.IsPremium);
        }

        [Fact]
        public void ShipBoughtWithGems_IsOwnedWithItsButtonOff_AndASecondPurchaseTakesNothingAndKeepsUpgrades()
        {
            // 30 gems covers the Frigate's price of 10, so the first Purchase can succeed.
            Account.Instance.IapCurrencyProperty.AddCurrency(30);
            var go = new GameObject("ShipPack");
            go.SetActive(false);
            var button = go.AddComponent<UIButton>();
            var pack = go.AddComponent<ShipPack>();
            // DisableInteractable makes the button non-interactable once the product is owned;
            // before the purchase it is still interactable.
            pack.ProductPurchaseState = IAPButton.ButtonState.DisableInteractable;
            pack.ProductId = "frigate";
            go.SetActive(true);
            Assert.True(button.Interactable);

            pack.Purchase();
            var stats = ShipStats.LoadStats("Frigate");
            Assert.True(stats.Unlocked);
            // Damage is raised to 3 and saved before the second Purchase, so any reset of the
            // ship's stats would show.
            stats.GetUpgrade(UpgradeSlotType.Damage).Level = 3;
            ShipStats.SaveStats("Frigate", stats);
            int gemsLeft = Account.Instance.IAPCurrency;
            // Buying an owned ship again must take no gems and keep the saved upgrade level.
            pack.Purchase();

            Assert.True(frigate.IsPurchased);
            Assert.False(button.Interactable);
            Assert.Equal(gemsLeft, Account.Instance.IAPCurrency);
            Assert.Equal(3, ShipStats.LoadStats("Frigate").GetUpgrade(UpgradeSlotType.Damage).Level);
        }

        [Fact]
        public void ShipUnlockedInTheCloudSave_CannotBeBoughtAgainOnANewDevice()
        {
            ShipStats.UnlockShip("Frigate"); // the cloud save's ship; this device's PlayerPrefs hold no purchase
            var stats = ShipStats.LoadStats("Frigate");
            stats.GetUpgrade(UpgradeSlotType.Damage).Level = 3;
            ShipStats.SaveStats("Frigate", stats);
            Account.Instance.IapCurrencyProperty.AddCurrency(30);
            int gems = Account.Instance.IAPCurrency;
            var go = new GameObject("ShipPack");
            go.SetActive(false);
            go.AddComponent<UIButton>();
            var pack = go.AddComponent<ShipPack>();
            pack.ProductId = "frigate";
            // PriceFrame is hidden on enable because ShipStats already shows the Frigate as
            // unlocked.
            pack.PriceFrame = new GameObject("Price");
            go.SetActive(true);
            Assert.False(pack.PriceFrame.activeSelf); // shown as owned, not on sale

            // Purchase on a ship unlocked in ShipStats charges nothing and keeps the damage
            // upgrade at 3.
            pack.Purchase();

            Assert.Equal(gems, Account.Instance.IAPCurrency);
            Assert.Equal(3, ShipStats.LoadStats("Frigate").GetUpgrade(UpgradeSlotType.Damage).Level);
        }

        [Theory]
        [InlineData("unknown id", "Unrecognized product name")]
        [InlineData("negative index", "Unrecognized product index")]
        [InlineData("null product", "Unrecognized product")]
        [InlineData("not in the store", "not found or is not available")]
        [InlineData("store not started", "initialize failed")]
        public void BuyProduct_RefusesWhatItCannotSell(string what, string expected)
        {
            // Only the store-not-started case skips the frame step, so IAPManager.Start never
            // initializes the store.
            if (what != "store not started")
                FrameLoop.Step();

            // "stranger" is created but left out of the manager's catalogue, for the case that
            // checks products not in the store.
            var stranger = CatalogueIAPManager.Product<HardCurrencyProduct>("stranger");
            switch (what)
            {
                case "unknown id": manager.BuyProduct("no_such_pack"); break;
                case "negative index": manager.BuyProduct(-1); break;
                case "null product": manager.BuyProduct((IAPProduct)null); break;
                case "not in the store": manager.BuyProduct(stranger); break;
                case "store not started": manager.BuyProduct("gems_small"); break;
            }

            // Assert.Contains matches a substring, so only the listed fragment of each failure
            // message is checked.
            Assert.NotNull(failMessage);
            Assert.Contains(expected, failMessage);
            Assert.Null(purchased);
        }

        [Fact]
        public void Catalogue_LookupIgnoresCaseAndTypedListsMatchTheExactType()
        {
            // plain and gold share the group "packs"; gems_small is created without that group.
            var plain = CatalogueIAPManager.Product<DefaultProduct>("plain", "packs");
            var gold = CatalogueIAPManager.Product<HardCurrencyProduct>("gold", "packs");
            var shop = CatalogueIAPManager.Create(new IAPProduct[] { plain, gold, gems });

            // "GOLD" finds "gold", so the lookup ignores case; an unknown id returns null instead
            // of failing.
            Assert.Same(gold, shop.GetProduct("GOLD"));
            Assert.Null(shop.GetProduct("silver"));
            Assert.Equal(new IAPProduct[] { plain, gold }, shop.GetProductGroup("packs"));
            // Only plain is returned, although gold is in the same catalogue.
            Assert.Equal(new DefaultProduct[] { plain }, shop.GetIAPProducts<DefaultProduct>());
            // The products come back in catalogue order (gold, then gems), not in the order the
            // ids were passed.
            Assert.Equal(new IAPProduct[] { gold, gems }, shop.GetProducts("gems_small", "gold"));
        }
    }
}
