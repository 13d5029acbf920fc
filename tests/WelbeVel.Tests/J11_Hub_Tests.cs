/*
 * Tests for the hub's buildings: a shop asset's timed upgrades and how they resume from a save,
 * the upgrade page that checks and takes the next level's items, the shop that opens over that
 * page when gold runs short, the flags page, building buttons with their music add-ons, and
 * commanders kept across save and load. Most tests first seed the database with
 * ShipsWorld.Database, then build scene objects in code. Components are added to inactive
 * GameObjects and their serialized fields are filled before activation, so their Awake and
 * OnEnable see the references a scene would give them. State is shared through Account.Instance,
 * SecurePlayerPrefs under the asset's save id, and the AudioManager singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.Garage;
using WelbeVel.Hub;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J11 hub: MenuBaseData's build timers, Account's commanders, and building pages made in code.
    /// </summary>
    public class J11_Hub_Tests : ShipsGameTest
    {
        /// <summary>A shop asset as the project holds it: its serialized save id is set.</summary>
        private class TavernAsset : MenuBaseData
        {
            /// <summary>
            /// Sets the save id in the constructor, so the key "Tavern" is already in place when
            /// CreateInstance builds the asset; the save test writes its data under that same key
            /// before creating one.
            /// </summary>
            public TavernAsset()
            {
                _SaveId = "Tavern";
            }
        }

        /// <summary>
        /// Builds a three-level shop: ShopUpgrades holds levels 0 to 2, and BuildTimeInSeconds
        /// gives 3600 s for the build to level 1 and 0 s for the build to level 2, so the second
        /// upgrade completes at once and level 2 is the top.
        /// </summary>
        private static TavernAsset Tavern()
        {
            var tavern = ScriptableObject.CreateInstance<TavernAsset>();
            tavern.BuildTimeInSeconds = new[] { 3600, 0 };
            tavern.ShopUpgrades = new[]
            {
                ScriptableObject.CreateInstance<ShopUpgrade>(),
                ScriptableObject.CreateInstance<ShopUpgrade>(),
                ScriptableObject.CreateInstance<ShopUpgrade>(),
            };
            return tavern;
        }

        [Fact]
        public void UpgradeShop_WithABuildTimeWaitsForTheTimerBeforeTheLevelRises()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var tavern = Tavern();

            tavern.UpgradeShop();

            // While the timer runs the level stays 0 and an upgrade is active.
            Assert.Equal(0, tavern.GetLevel());
            Assert.True(tavern.UpgradeActive());
            // The remaining build time is in ticks; the range allows a few seconds to pass between
            // starting the upgrade and reading it back from 3600 s.
            Assert.InRange(tavern.GetCurrentBuildTime(), TimeSpan.FromSeconds(3590).Ticks, TimeSpan.FromSeconds(3600).Ticks);
        }

        [Fact]
        public void ASavedBuildWhoseTimeHasPassedCompletesOnLoad_AnUntimedOneAtOnce_CappedAtTheTopLevel()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            // A build to level 1 that started two hours ago, against the one-hour build time, so
            // its timer has already run out by the time the asset loads it.
            var started = new MenuSaveData { Level = 0, NextUpgradeLevel = 1, UpgradeTime = ProtectedTime.GetUTCTime().AddHours(-2).Ticks };
            // Written before the asset is created, since the saved state is read when the asset is
            // made.
            SecurePlayerPrefs.SetString("Tavern", started.XmlSerializeToString());

            var tavern = Tavern();
            // The overdue build completed while loading: the level is 1 and no upgrade is left
            // active.
            Assert.Equal(1, tavern.GetLevel());
            Assert.False(tavern.UpgradeActive());

            tavern.UpgradeShop(); // level 2 has no build time
            Assert.Equal(2, tavern.GetLevel());
            tavern.UpgradeShop(); // already the top level
            Assert.Equal(2, tavern.GetLevel());
            // The top level is also what was saved, read back from the same key.
            Assert.Equal(2, SecurePlayerPrefs.GetString("Tavern", string.Empty).XmlDeserializeFromString<MenuSaveData>().Level);
        }

        /// <summary>
        /// Creates an active GameObject, so the component's Awake runs at once with default fields.
        /// </summary>
        private static T Make<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>A menu manager holding a menu of each id, as the scene and GlobalMenuData give them.</summary>
        private static MenuManager Menus(params string[] ids)
        {
            // Kept inactive while the menu list is filled and the startup menu is turned off, so
            // the manager starts with these menus already in place.
            var go = new GameObject("Menus");
            go.SetActive(false);
            var menus = go.AddComponent<MenuManager>();
            menus.Menus = new List<MenuInfo>();
            foreach (string id in ids)
                menus.Menus.Add(new MenuInfo { Id = id, Name = id, MenuRect = new GameObject(id).transform, SiblingIndex = new SiblingIndexInfo(), CanvasSorting = new CanvasSorting() });
            menus.IgnoreStartupMenu = true;
            go.SetActive(true);
            return menus;
        }

        [Fact]
        public void UpgradePage_ShowsTheNextLevelsGoods_RefusesWithoutThem_TakesThemAndStartsTheBuild()
        {
            var db = ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            // Adds Lumber to the item database, the item type the upgrade requires.
            db.Items.Add(new Database.Item { Type = ItemType.Lumber });
            var account = Account.Instance;
            Make<MenuManager>("Menus").IgnoreStartupMenu = true;
            var tavern = Tavern();
            // At level 0 the page shows the next level's entry, ShopUpgrades[1], so its
            // description and items are what the assertions check.
            tavern.ShopUpgrades[1].UpgradeDescription = "Hub/Tavern Level 2";
            tavern.ShopUpgrades[1].UpgradeItems.Add(new InventoryItem(ItemType.Lumber, 30));

            var pageGo = new GameObject("UpgradePage");
            // Inactive until its text, requirement row and button are set.
            pageGo.SetActive(false);
            var page = pageGo.AddComponent<HubMenuUpgrade>();
            page.DescriptionText = Make<Text>("Description");
            var row = Make<HubResourceItem>("Lumber");
            row.AmountText = Make<Text>("Amount");
            row.ItemIcon = Make<Image>("Icon");
            row.Checkmark = new GameObject("Check");
            page.Requirements = new[] { row };
            page.UpgradeButton = Make<UIButton>("Upgrade");
            page.UpgradeButton.onClick = new UnityEvent(); // serialized in the scene
            var ui = Make<ShopMenuUI>("ShopMenu");
            ui.HubMenuUpgrade = page;
            ui.MenuData = tavern;

            // 20 Lumber against the 30 required.
            account.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.Lumber, 20));
            ui.SetUpgradePageActive(true);
            Assert.Equal("Hub/Tavern Level 2", page.DescriptionText.text);
            // A short amount is wrapped in red color markup, followed by the required count.
            Assert.Equal("<color=red>20</color>/30", row.AmountText.text);
            // The refused click starts no build and takes no Lumber: the count stays 20.
            page.UpgradeButton.OnPointerClick(null);
            Assert.False(tavern.UpgradeActive());
            Assert.Equal(20, account.GetItemCount(InventoryType.HubInventory, ItemType.Lumber));

            // Brings the stock to 40, enough for the 30 required.
            account.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.Lumber, 20));
            // Closing and reopening the page makes it read the new stock.
            ui.SetUpgradePageActive(false);
            ui.SetUpgradePageActive(true);
            page.UpgradeButton.OnPointerClick(null);
            // 40 − 30 leaves 10 after the paid upgrade.
            Assert.Equal(10, account.GetItemCount(InventoryType.HubInventory, ItemType.Lumber));
            Assert.True(tavern.UpgradeActive());
            // Paying starts the one-hour build rather than raising the level.
            Assert.Equal(0, tavern.GetLevel());
            Assert.True(tavern.GetCurrentBuildTime() > 0);
            Assert.Equal("30/30", row.AmountText.text);
        }

        /// <summary>The Tavern's upgrade page with the shop opened over it for want of gold.</summary>
        private static ShopMenuUI UpgradePageUnderTheShop()
        {
            var ui = Make<ShopMenuUI>("ShopMenu");
            ui.HubMenuUpgrade = Make<HubMenuUpgrade>("UpgradePage");
            ui.MenuData = Tavern();
            ui.SetUpgradePageActive(true);
            // A purchase of 100 hard currency with no gold opens the shop over the page, as the
            // next test's CurrentMenu check confirms.
            Account.Instance.HardCurrencyProperty.PurchaseItem(100); // no gold: the shop opens
            return ui;
        }

        [Fact]
        public void ClosingTheShopOpenedOverABuildingsUpgradePage_ShowsThePageAgain()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var menus = Menus("Global/IAP");
            var ui = UpgradePageUnderTheShop();
            Assert.Equal("Global/IAP", menus.CurrentMenu.Id);

            // Escape closes the shop on the next frame, which is why a frame is stepped before
            // checking.
            InputSimulation.PressKey(KeyCode.Escape);
            FrameLoop.Step();
            Assert.True(ui.HubMenuUpgrade.gameObject.activeSelf);
            Assert.Equal(MenuState.Open, menus.CurrentMenu.MenuState);
        }

        [Fact]
        public void ClosingTheShopOverABuildingsUpgradePage_LogsThePagesScreenByName()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var menus = Menus("Global/IAP");
            UpgradePageUnderTheShop();
            // Console output is captured while the shop closes so the analytics line can be read
            // back.
            var log = new System.IO.StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                menus.CloseMenu("Global/IAP");
            }
            finally
            {
                // Restored in finally so a failing close does not leave later tests writing into
                // this buffer.
                Console.SetOut(console);
            }

            // Matched as exact text, including the double space after "screen"; the screen is
            // logged under the page's menu name.
            Assert.Contains("FirebaseAnalytics: screen  (Menu name:UpgradeMenu)", log.ToString());
        }

        [Fact]
        public void FlagsPage_ReopenedAfterAChestWonAFlag_OffersIt()
        {
            var db = ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            // A flag the player does not own yet, for the chest to award.
            db.Flags.Add(new Database.Flag { ID = "Skull" });
            ShipsWorld.Garage();
            // One frame lets the garage set up the current ship before the flags page reads it.
            FrameLoop.Step(); // the garage shows the current ship

            var rowGo = new GameObject("FlagRow");
            // The row is a template kept inactive; the page fills its list from it when enabled.
            rowGo.SetActive(false);
            var row = rowGo.AddComponent<FlagListItem>();
            row.SelectButton = Make<UIButton>("Select");
            var pageGo = new GameObject("Flags");
            pageGo.SetActive(false);
            var page = pageGo.AddComponent<FlagsCustomize>();
            page.ListItem = row;
            page.MenuData = Tavern();
            pageGo.SetActive(true);
            // The row shown by the page, held so the same object can be checked after the page is
            // reopened.
            var shown = pageGo.GetComponentInChildren<FlagListItem>();
            // The flag is not owned yet, so its select button is hidden.
            Assert.False(shown.SelectButton.gameObject.activeSelf);
            pageGo.SetActive(false);

            var chest = ScriptableObject.CreateInstance<FlagsTreasure>();
            // The chest is set to value 0 and opened, which awards the flag.
            chest.AssignValue(0);
            chest.GetTreasury();
            pageGo.SetActive(true);
            // Reopening the page updates the existing row: the won flag can now be selected.
            Assert.True(shown.SelectButton.gameObject.activeSelf);
        }

        /// <summary>A hub building's button that opens menuId with the building's data.</summary>
        private static HubMenuButton Building(string menuId, MenuBaseData data)
        {
            var buttonGo = new GameObject(menuId + "Button");
            buttonGo.SetActive(false);
            var building = buttonGo.AddComponent<HubMenuButton>();
            building.MenuId = menuId;
            building.MenuData = data;
            building.Button = Make<UIButton>("Button");
            building.Button.onClick = new UnityEvent(); // serialized in the scene
            buttonGo.SetActive(true);
            return building;
        }

        [Fact]
        public void BuildingButton_OpensItsMenuWithTheBuildingsMusic_BackFromTheShopItPlaysAgain_ClosingFadesBackToTheSceneMusic()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var hubMusic = new AudioClip();
            var tavernMusic = new AudioClip();
            var audio = WelbeVel.Singleton<WelbeVel.Audio.AudioManager>.Instance;
            // Hub music starts with no fade; the tests expect to return to it when the building's
            // menu closes.
            audio.PlayMusic(hubMusic, 0f);
            var menus = Menus("Tavern", "Global/IAP");
            var menu = menus.Menus[0].MenuRect.gameObject;
            var tavern = Tavern();
            var music = ScriptableObject.CreateInstance<MusicAddon>();
            music.Music = tavernMusic;
            tavern.Addons = new MenuAddon[] { music };

            var building = Building("Tavern", tavern);

            building.Button.OnPointerClick(null);
            FrameLoop.Run(30); // the half-second cross-fade
            Assert.True(menu.activeSelf);
            // The menu's MusicAddon replaced the hub music at full volume on one of the manager's
            // sources.
            Assert.Contains(audio.GetComponents<AudioSource>(), s => s.clip == tavernMusic && s.volume == 1f);

            // The shop opening over the Tavern switches back to the hub music.
            Account.Instance.HardCurrencyProperty.PurchaseItem(100); // no gold: the shop opens over the Tavern
            FrameLoop.Run(30);
            Assert.Contains(audio.GetComponents<AudioSource>(), s => s.clip == hubMusic && s.volume == 1f);
            InputSimulation.PressKey(KeyCode.Escape);
            FrameLoop.Run(30);
            // Escape closes the shop and leaves the Tavern as the current menu, whose music plays
            // again.
            Assert.Equal("Tavern", menus.CurrentMenu.Id);
            Assert.Contains(audio.GetComponents<AudioSource>(), s => s.clip == tavernMusic && s.volume == 1f);

            menus.CloseMenu("Tavern");
            FrameLoop.Run(30);
            // Closing the Tavern fades back to the hub music.
            Assert.Contains(audio.GetComponents<AudioSource>(), s => s.clip == hubMusic && s.volume == 1f);
        }

        [Fact]
        public void MarketOnTheMenuSharedWithTheTavernAndTheShipyard_PlaysTheHubsMusicAtFullVolume()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var hubMusic = new AudioClip();
            var audio = WelbeVel.Singleton<WelbeVel.Audio.AudioManager>.Instance;
            audio.PlayMusic(hubMusic, 0f);
            // One menu id, "ShopMenu", is opened by three buildings with different add-ons: the
            // tavern has music, the shipyard a sound fade on the "Music" mixer (0.2 while open, 1
            // after closing), the market none.
            var menus = Menus("ShopMenu");
            var music = ScriptableObject.CreateInstance<MusicAddon>();
            music.Music = new AudioClip();
            var fade = ScriptableObject.CreateInstance<SoundFadeAddon>();
            fade.MixerName = "Music";
            fade.EnableVolume = 0.2f;
            fade.DisableVolume = 1f;
            var tavern = Tavern();
            tavern.Addons = new MenuAddon[] { music };
            var shipyard = Tavern();
            shipyard.Addons = new MenuAddon[] { fade };
            // The market is built first but only clicked after the other two have opened and
            // closed.
            var market = Building("ShopMenu", Tavern());

            foreach (var building in new[] { Building("ShopMenu", tavern), Building("ShopMenu", shipyard) })
            {
                building.Button.OnPointerClick(null);
                FrameLoop.Run(90); // the one-second sound fade
                menus.CloseMenu("ShopMenu");
                FrameLoop.Run(90);
            }
            market.Button.OnPointerClick(null);
            FrameLoop.Run(90);
            // Every source except the hub music must be silent and the hub music at 1, so neither
            // the tavern's music nor the shipyard's fade outlasts its own visit.
            Assert.All(audio.GetComponents<AudioSource>(), s => Assert.Equal(s.clip == hubMusic ? 1f : 0f, s.volume));
        }

        [Fact]
        public void UnlockedCommandersSurviveSaveAndLoad()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var account = Account.Instance;

            account.UnlockCommandor(2);
            account.Save();
            account.Load();

            Assert.True(account.CommandorUnlocked(2));
            // Unlocking commander 2 does not unlock commander 1.
            Assert.False(account.CommandorUnlocked(1));
        }
    }
}
