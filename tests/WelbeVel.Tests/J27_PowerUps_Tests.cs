/*
 * Tests power-ups through the buy popup, the booster shop, the battle boost button and the static
 * PowerUpManager slots and save. World builds a database with one ship and an empty power-up list.
 * It also clears PowerUpManager's static cache through reflection, because the base test's save
 * reset can't reach it. Set and Click reach serialized private fields by reflection, as the
 * inspector and scene would. Popup registers the buy popup with a MenuManager under its menu id,
 * so the shop can open it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.PowerUp;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J27 power-ups, through PowerUpManager (the slot UI needs drag-and-drop scene objects), the shop and
    /// the boost buttons.
    /// </summary>
    public class J27_PowerUps_Tests : ShipsGameTest
    {
        private static void World()
        {
            // A database with global stats and a single ship, built by the shared ShipsWorld
            // helpers.
            var db = ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            db.PowerUpData = UnityEngine.ScriptableObject.CreateInstance<PowerUpData>();
            // No power-up items by default. A test that needs one replaces the array.
            db.PowerUpData.PowerUpItem = new WelbeVel.PowerUp.PowerUpItem[0];
            DropPowerUpCache();
        }

        /// <summary>
        /// A fresh start of the game has not read the power-up save yet. The base test empties the save's
        /// events, so the save's DeleteAll can't tell PowerUpManager to drop what it read.
        /// </summary>
        private static void DropPowerUpCache()
        {
            // Setting the private static field to null makes the next read load from the save
            // again.
            typeof(PowerUpManager).GetField("_powerUpSaveData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Dropped again after each test, so the next one starts from an unread save.
            DropPowerUpCache();
        }

        private static void Set(object target, string field, object value) // a serialized inspector field
        {
            // GetField returns null for a misspelled name, and the SetValue call then throws
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        private static UIButton Button(string name)
        {
            var button = new GameObject(name).AddComponent<UIButton>();
            button.onClick = new UnityEvent();
            return button;
        }

        private static void Click(object owner, string buttonField)
        {
            ((UIButton)owner.GetType().GetField(buttonField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner)).onClick.Invoke();
        }

        /// <summary>The buy popup as the menu manager of the hub holds it.</summary>
        private static BuyPowerUpPopupUI Popup()
        {
            var go = new GameObject("BuyPowerUp");
            // Built inactive, so the popup starts only after its serialized fields are set.
            go.SetActive(false);
            var popup = go.AddComponent<BuyPowerUpPopupUI>();
            Set(popup, "MenuName", "BuyPowerUp");
            Set(popup, "SoftCurrencyButton", Button("Gold"));
            Set(popup, "HardCurrencyButton", Button("Gems"));
            Set(popup, "CancelButtons", new UIButton[0]);
            go.SetActive(true);
            var menus = new GameObject("Menus");
            menus.SetActive(false);
            var menuManager = menus.AddComponent<MenuManager>();
            // The menu entry's Id matches the popup's MenuName, so the popup opens when the shop
            // asks for "BuyPowerUp".
            menuManager.Menus = new List<MenuInfo> { new MenuInfo { Id = "BuyPowerUp", MenuRect = go.transform, SiblingIndex = new SiblingIndexInfo(), CanvasSorting = new CanvasSorting() } };
            menuManager.IgnoreStartupMenu = true;
            menus.SetActive(true);
            return popup;
        }

        [Fact]
        public void GoldButton_PaysTheGoldPrice()
        {
            World();
            var popup = Popup();
            popup.SetSoftCurrencyCost(500);
            popup.SetHardCurrencyCost(30);
            Account.Instance.HardCurrencyProperty.Property = 1000;

            Click(popup, "SoftCurrencyButton");

            // HardCurrencyProperty falls by the 500 soft cost (1000 − 500), not by the 30 hard
            // cost.
            Assert.Equal(500, Account.Instance.HardCurrencyProperty.Property);
        }

        [Fact]
        public void BoostBoughtInTheShop_IsHeld_AndItsButtonActivatesItForTheBattle()
        {
            World();
            var reload = ScriptableObject.CreateInstance<ReloadPowerUp>();
            reload.SaveId = nameof(PowerUpType.FasterReload);
            reload.GemsCost = 30;
            Database.Instance.PowerUpData.PowerUpItem = new WelbeVel.PowerUp.PowerUpItem[] { reload };
            Database.Instance.PowerUps.Add(new Database.PowerUp { Type = PowerUpType.FasterReload });
            var popup = Popup();
            // Exactly the GemsCost of 30, so a purchase leaves 0.
            Account.Instance.IapCurrencyProperty.Property = 30;

            var shopGo = new GameObject("Boosters");
            shopGo.SetActive(false);
            var shop = shopGo.AddComponent<BuyPowerUpUI>();
            var itemPrefab = Button("Booster");
            itemPrefab.gameObject.SetActive(false);
            Set(itemPrefab.gameObject.AddComponent<PowerUpItemUI>(), "_button", itemPrefab);
            itemPrefab.gameObject.SetActive(true);
            shop.BoosterItemPrefab = itemPrefab.GetComponent<PowerUpItemUI>();
            shop.BoosterSpawnParent = shopGo.transform;
            Set(shop, "_equipMenu", "BuyPowerUp");
            shopGo.SetActive(true);
            // The shop spawned the booster's item under its own transform. Its first child is the
            // reload booster.
            shopGo.transform.GetChild(0).GetComponent<UIButton>().onClick.Invoke(); // the boost's shop button
            Click(popup, "HardCurrencyButton");

            Assert.Equal(0, Account.Instance.IapCurrencyProperty.Property);
            // One purchase gives 3 boosts.
            Assert.Equal(3, PowerUpsManager.Instance.GetPowerUp(PowerUpType.FasterReload).Amount);

            // The boost button of the power-up panel.
            var boost = Button("FasterReload").gameObject.AddComponent<global::PowerUpItem>();
            boost.Icon = new GameObject("Icon").AddComponent<UnityEngine.UI.Image>();
            boost.Title = new GameObject("Title").AddComponent<UnityEngine.UI.Text>();
            boost.Amount = new GameObject("Amount").AddComponent<UnityEngine.UI.Text>();
            boost.Timer = new GameObject("Timer").AddComponent<UnityEngine.UI.Text>();
            // Initialize binds the button to FasterReload before it is clicked.
            boost.Initialize(PowerUpType.FasterReload);
            boost.GetComponent<UIButton>().onClick.Invoke();

            Assert.True(PowerUpsManager.Instance.HasActivePowerUp(PowerUpType.FasterReload)); // what Player.Start reads
            // Activating a boost uses one, so 3 becomes 2.
            Assert.Equal(2, PowerUpsManager.Instance.GetPowerUp(PowerUpType.FasterReload).Amount);
        }

        [Fact]
        public void Slots_AreFilledUpToThreeAndAPowerUpAlreadySlottedCanStillBeAdded()
        {
            World();

            // Slot indices run 0 to 2. Filling index 2 leaves the two slots before it empty.
            PowerUpManager.AddToSlot("damage", 2);
            Assert.Equal(new string[] { null, null, "damage" }, PowerUpManager.GetSlots());
            Assert.True(PowerUpManager.CanAddPowerUp("reload"));

            PowerUpManager.AddToSlot("reload", 0);
            PowerUpManager.AddToSlot("mortar", 1);
            // With all three slots filled, a new power-up is refused, but one already slotted can
            // still be added.
            Assert.False(PowerUpManager.CanAddPowerUp("barrel"));
            Assert.True(PowerUpManager.CanAddPowerUp("mortar"));
        }

        [Fact]
        public void SetPowerUpItem_ReplacesTheEntryOfTheSameIdAndSavesIt()
        {
            World();

            PowerUpManager.SetPowerUpItem(new PowerUpItemInfo { Id = "damage", Amount = 1 });
            PowerUpManager.SetPowerUpItem(new PowerUpItemInfo { Id = "damage", Amount = 4 });

            // The second call replaced the entry at index 0 instead of adding one, so index 1
            // still has a null Id.
            Assert.Equal(4, PowerUpManager.GetPowerUpItem(0).Amount);
            Assert.Null(PowerUpManager.GetPowerUpItem(1).Id);
            Assert.Contains("\"Amount\":4", SecurePlayerPrefs.GetString("PowerUpSaveData", string.Empty));
        }
    }
}
