/*
 * Builds the shipyard equipment screen in code and drives it as a player would: a tile's
 * OnPointerUp picks an item and its slot, and a button's OnPointerClick(null) equips, unequips or
 * merges, after which the stat texts, the hard currency and Account's saved lists are checked.
 * EquipmentScreen wires every reference while the screen object is inactive and steps one frame
 * after enabling it, so the manager starts with all parts in place. Other tests call
 * EquipmentData, Account's stats pipeline, the global upgrade table and a shop card directly, and
 * the last two run a SlotScroll under a ScrollRect to check which items its slots show at a scroll
 * position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Equipment;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J10 equipment and ship stats, through EquipmentData, Account's stats pipeline and the
    /// equipment screen made in code.
    /// </summary>
    public class J10_Equipment_Tests : ShipsGameTest
    {
        /// <summary>
        /// Makes a new GameObject with one component; given a parent it is placed under it, which
        /// is how slots end up inside their group.
        /// </summary>
        private static T Child<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The tests press buttons with OnPointerClick(null), so what a button does must not depend
        /// on the event data.
        /// </summary>
        private static UIButton Button(string name)
        {
            var button = Child<UIButton>(name);
            button.onClick = new UnityEvent(); // serialized in the scene
            return button;
        }

        /// <summary>
        /// Each row has a MainText for the current value and a Preview for the change a picked item
        /// would make, written " +N" in the tests.
        /// </summary>
        private static EquipmentStats StatsPanel()
        {
            var stats = Child<EquipmentStats>("Stats");
            stats.Damage = new Stat { MainText = Child<Text>("Damage"), Preview = Child<Text>("Preview") };
            stats.Health = new Stat { MainText = Child<Text>("Health"), Preview = Child<Text>("Preview") };
            stats.Speed = new Stat { MainText = Child<Text>("Speed"), Preview = Child<Text>("Preview") };
            return stats;
        }

        /// <summary>
        /// One equipment kind: a slot group with a single EquipmentSlot and a PartScroll list that
        /// makes a tile from the template for each owned item of that kind.
        /// </summary>
        private static ItemManager.Category Category(EquipmentType type, PartScrollItem tile)
        {
            var slots = Child<ItemSlotGroup>(type + "Slots");
            slots.Slots = new ItemSlot[] { Child<EquipmentSlot>("Slot", slots.transform) };
            var listGo = new GameObject(type + "List");
            // The list is created inactive so PartScroll's Awake and OnEnable wait until Prefab is
            // assigned; on an active object they would run inside AddComponent, before the tile is
            // known.
            listGo.SetActive(false);
            var list = listGo.AddComponent<PartScroll>();
            list.Prefab = tile;
            listGo.SetActive(true);
            return new ItemManager.Category { Type = type, Slots = slots, InventoryList = list };
        }

        /// <summary>
        /// Builds a ship worth 40 damage with a tier 1 cannon and sail on offer, gives the account
        /// the owned item strings and 150 hard currency, and returns the manager after its first
        /// frame.
        /// </summary>
        private static EquipmentManager EquipmentScreen(params string[] owned)
        {
            var db = ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            db.ShipEquipment.Add(new Database.Equipment { Type = EquipmentType.Cannon, Tier = 1 });
            db.ShipEquipment.Add(new Database.Equipment { Type = EquipmentType.Sail, Tier = 1 });
            // The owned strings are the format EquipmentData reads and Save writes; in the tests
            // the cannons differ only in their first field, and the item whose second field
            // differs lands in the sail list.
            Account.Instance.OwnedEquipment.Property = new List<string>(owned);
            // 150 is the gold each merge test checks against: a merge that goes ahead takes its
            // price, a refused one leaves 150.
            Account.Instance.HardCurrencyProperty.Property = 150;
            PlayerPrefs.SetInt("ShipyardTutorial", 1);
            Child<MenuManager>("Menus").IgnoreStartupMenu = true;

            var tileGo = new GameObject("Tile");
            // The template tile stays inactive and outside any list; only the tiles the lists make
            // from it are found under them.
            tileGo.SetActive(false);
            var tile = tileGo.AddComponent<PartScrollItem>();
            var screen = new GameObject("ShipYard_Upgrades");
            // The screen stays inactive until every reference below is set, so EquipmentManager's
            // enable code finds its categories, panels and buttons.
            screen.SetActive(false);
            var manager = screen.AddComponent<EquipmentManager>();
            // Order matters: the tests read Categories[0] as the cannons and Categories[1] as the
            // sails.
            manager.Categories = new[] { Category(EquipmentType.Cannon, tile), Category(EquipmentType.Sail, tile) };
            manager.Stats = StatsPanel();
            manager.ShipSelectStats = StatsPanel();
            manager.Inspector = Child<ItemInspector>("Inspector");
            manager.Inspector.Preview = new GameObject("CombinePreview");
            // EquipmentSelection is the inspector's side that shows what the selected slot holds;
            // one test checks it empties on unequip.
            manager.Inspector.EquipmentSelection = Child<ItemSlot>("EquippedSide", manager.Inspector.transform);
            manager.EquipButton = Button("Equip");
            manager.UnequipButton = Button("Unequip");
            manager.CombineButton = Button("Combine");
            manager.ProceedCombineButton = Button("ProceedCombine");
            screen.SetActive(true);
            // After this frame the lists hold their tiles and the stat panel shows the bare ship.
            FrameLoop.Step();
            return manager;
        }

        [Fact]
        public void EquipmentScreen_EquipUnequipAndMergeThroughTheListAndButtons_StatsAndSaveFollow()
        {
            var manager = EquipmentScreen("a%1%1%0%1%0%True", "b%1%1%0%1%0%True");
            var account = Account.Instance;
            var cannons = manager.Categories[0];
            // One tile per owned cannon; both start unequipped in the list.
            var tiles = cannons.InventoryList.GetComponentsInChildren<PartScrollItem>();
            Assert.Equal(2, tiles.Length);
            var first = (EquipmentData)tiles[0].CurPart;
            var damage = manager.Stats.Damage.MainText;
            // 40 is the bare ship's damage with nothing equipped.
            Assert.Equal("40", damage.text);

            tiles[0].OnPointerUp(); // picks the cannon (and its slot)
            manager.EquipButton.OnPointerClick(null);
            Assert.Same(first, cannons.Equipped[0]);
            // Equipping adds the item's damage to the base, so the panel shows 40 + first.Damage.
            Assert.Equal((40 + first.Damage).ToString(), damage.text);
            manager.UnequipButton.OnPointerClick(null);
            // Unequipping leaves an empty item in the slot rather than null, and the text drops
            // back to the base.
            Assert.True(cannons.Equipped[0].IsEmpty);
            Assert.Equal("40", damage.text);

            // The first tile is read again after the unequip; it is the item equipped next and
            // kept by the merge.
            var kept = (EquipmentData)tiles[0].CurPart;
            tiles[0].OnPointerUp();
            manager.EquipButton.OnPointerClick(null);
            tiles[0].OnPointerUp(); // the other cannon, the only one left in the list
            // The price comes from the tile being merged in, read before the merge takes it away;
            // the gold taken must equal it.
            int price = tiles[0].CurPart.GetPrice();
            manager.CombineButton.OnPointerClick(null);
            Assert.True(manager.Inspector.Preview.activeSelf);
            manager.ProceedCombineButton.OnPointerClick(null);
            // Merging one copy raises the kept item from level 0 to 1.
            Assert.Equal(1, kept.Level);
            Assert.Equal(150 - price, account.HardCurrencyProperty.Property);
            Assert.False(manager.Inspector.Preview.activeSelf);
            Assert.Equal((40 + kept.Damage).ToString(), damage.text); // the merged item's new damage
            // Both stat panels are redrawn, so the ship select panel matches the equipment one.
            Assert.Equal(damage.text, manager.ShipSelectStats.Damage.MainText.text);

            manager.Back();
            // Leaving the screen saves the inventory: only the merged item's string remains, and
            // the consumed cannon is gone.
            Assert.Equal(new List<string> { kept.Save() }, account.OwnedEquipment.Property);
#pragma warning disable CS0618 // the stats pipeline still reads the old Equipment list
            Assert.Equal(kept.Save(), account.CurrentShipSaveData.Equipment[0]);
#pragma warning restore CS0618
            // UpdateStats is called first so CalcUpgrade works from the saved equipment.
            account.UpdateStats();
            Assert.Equal(40 + kept.Damage, account.CalcUpgrade(UpgradeSlotType.Damage));
            manager.UnequipButton.OnPointerClick(null); // back to the bare ship on both panels
            Assert.Equal("40", damage.text);
            Assert.Equal("40", manager.ShipSelectStats.Damage.MainText.text);
        }

        [Fact]
        public void EquipmentScreen_MergeWithAnEmptySlotOrAnotherType_TakesNoGoldAndMergesNothing()
        {
            // One cannon and one sail, each the only tile in its list.
            var manager = EquipmentScreen("a%1%1%0%1%0%True", "s%2%1%0%1%0%True");
            var cannon = manager.Categories[0].InventoryList.GetComponentInChildren<PartScrollItem>();
            var sail = manager.Categories[1].InventoryList.GetComponentInChildren<PartScrollItem>();
            var kept = cannon.CurPart;

            cannon.OnPointerUp(); // the cannon with its empty slot
            manager.CombineButton.OnPointerClick(null);
            manager.ProceedCombineButton.OnPointerClick(null);
            // Merging into an empty slot is refused and costs nothing.
            Assert.Equal(150, Account.Instance.HardCurrencyProperty.Property);
            // The cannon is now equipped, so the slot is no longer empty for the cross-type try
            // below.
            manager.EquipButton.OnPointerClick(null);
            sail.OnPointerUp(); // the sail with the equipped cannon
            manager.CombineButton.OnPointerClick(null);
            manager.ProceedCombineButton.OnPointerClick(null);
            // The cross-type merge is refused too: no gold taken, the cannon keeps level 0 and its
            // slot, and the sail stays in its list.
            Assert.Equal(150, Account.Instance.HardCurrencyProperty.Property);
            Assert.Equal(0, kept.Level);
            Assert.Same(kept, manager.Categories[0].Equipped[0]);
            Assert.Single(manager.Categories[1].Inventory);
        }

        [Fact]
        public void EquipmentScreen_MergeIntoTheSlotJustUnequipped_TakesNoGoldAndPreviewsAgainstTheEmptySlot()
        {
            var manager = EquipmentScreen("a%1%1%0%1%0%True", "b%1%1%0%1%0%True");
            var list = manager.Categories[0].InventoryList;
            list.GetComponentInChildren<PartScrollItem>().OnPointerUp(); // picks a cannon (and its slot)
            manager.EquipButton.OnPointerClick(null);
            manager.UnequipButton.OnPointerClick(null); // the slot stays selected

            var other = list.GetComponentsInChildren<PartScrollItem>()[0]; // the cannon never equipped
            other.OnPointerUp();
            Assert.True(manager.Stats.Damage.Preview.gameObject.activeSelf); // against the unequipped cannon (same damage) it would show nothing
            // Against an empty slot the preview is the item's whole damage, written " +" then the
            // number.
            Assert.Equal(" +" + ((EquipmentData)other.CurPart).Damage, manager.Stats.Damage.Preview.text);
            manager.CombineButton.OnPointerClick(null);
            manager.ProceedCombineButton.OnPointerClick(null);
            // The merge into the emptied slot is refused, leaving the 150 gold.
            Assert.Equal(150, Account.Instance.HardCurrencyProperty.Property);
        }

        [Fact]
        public void EquipmentScreen_EquipThenUnequip_TheInspectorsEquippedSideShowsWhatTheSlotNowHolds()
        {
            var manager = EquipmentScreen("a%1%1%0%1%0%True", "b%1%1%0%1%0%True");
            var list = manager.Categories[0].InventoryList;
            // The inspector's equipped side, which must follow whatever the selected slot holds.
            var equippedSide = manager.Inspector.EquipmentSelection;
            var first = list.GetComponentInChildren<PartScrollItem>().CurPart;
            list.GetComponentInChildren<PartScrollItem>().OnPointerUp(); // picks a cannon (and its slot)
            manager.EquipButton.OnPointerClick(null);
            // Right after equipping it holds the same EquipmentData object as the tile did.
            Assert.Same(first, equippedSide.CurItem);
            // The slot itself is clicked so the unequip acts on it.
            manager.Categories[0].Slots.Slots[0].OnPointerClick(null);
            manager.UnequipButton.OnPointerClick(null);
            Assert.True(equippedSide.CurItem.IsEmpty);

            var other = list.GetComponentsInChildren<PartScrollItem>()[0]; // the cannon never equipped
            other.OnPointerUp();
            manager.CombineButton.OnPointerClick(null);
            Assert.True(equippedSide.CurItem.IsEmpty); // no item to merge into
        }

        [Fact]
        public void ShopCard_EnabledBeforeItHoldsAnItem_ShowsTheOneItIsGivenAndRedrawsOnALanguageChange()
        {
            var go = new GameObject("ShopCard");
            // The card is wired while inactive and enabled before it holds an item, so its enable
            // code runs with no item yet.
            go.SetActive(false);
            var card = go.AddComponent<ShopEquipmentSlot>();
            var stats = go.AddComponent<EquipmentStats>();
            stats.Damage = new Stat { MainText = Child<Text>("Damage") };
            stats.Health = new Stat { MainText = Child<Text>("Health") };
            stats.Speed = new Stat { MainText = Child<Text>("Speed") };
            card.TitleText = Child<Text>("Title");
            card.TierText = Child<Text>("Tier");
            card.PriceText = Child<Text>("Price");
            card.CardObject = new GameObject("Card");
            card.CardPurchasedObject = new GameObject("Purchased");
            go.SetActive(true); // as EquipsPage's Instantiate enables a new card

            var cannon = new EquipmentData("c1%1%1%0%1%0%False");
            card.UpdateItem(cannon);
            Assert.Equal(cannon.Damage.ToString(), stats.Damage.MainText.text);
            // The price text is blanked so the check below passes only if the language change
            // redraws the card.
            card.PriceText.text = string.Empty;
            EventManager.LanguageChanged();
            Assert.Equal(cannon.GetPurchasePrice().ToString(), card.PriceText.text);
        }

        [Fact]
        public void Upgrade_CarriesSurplusCardsIntoTheNextLevelsAndTheSeedKeepsTheResult()
        {
            // Tier 1, rarity 1, level 0: the levels cost 3, 7, 11 cards.
            var cannon = new EquipmentData("c1%1%1%0%1%0%True");
            // 12 cards: 3 buy level 1 leaving 9, 7 buy level 2 leaving 2, and 2 is short of the 11
            // for level 3, so the item stops at level 2 with 2 experience.
            cannon.Upgrade(12);

            Assert.Equal(2, cannon.Level);
            Assert.Equal(2, cannon.Experience);
            // Damage is recomputed for the new level, and GetDeltaStats(2) gives no gain for the
            // level already held.
            Assert.Equal(cannon.GetStats(2), cannon.Damage);
            Assert.Equal(0, cannon.GetDeltaStats(2));

            // Save writes level and experience into the string, so a reload rebuilds the same
            // damage.
            var reloaded = new EquipmentData(cannon.Save());
            Assert.Equal(2, reloaded.Level);
            Assert.Equal(2, reloaded.Experience);
            Assert.Equal(cannon.Damage, reloaded.Damage);
        }

        [Fact]
        public void CalcUpgrade_AddsEquippedItemsToTheShipsBaseAndCapsSpeed()
        {
            var ship = ShipsWorld.Ship("El_Gigante");
            ship.ShipMaxUpgrade[2].Min = 40; // speed 15 + 40 is past the cap
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ship);
            var account = Account.Instance;

            var cannon = new EquipmentData("c1%1%1%2%1%0%True");
            var hull = new EquipmentData("h1%4%1%0%1%0%True");
#pragma warning disable CS0618 // the stats pipeline still reads the old Equipment list
            // The middle slot is an empty string, which adds nothing to any stat or to the item
            // level.
            account.CurrentShipSaveData.Equipment = new[] { cannon.Save(), string.Empty, hull.Save() };
#pragma warning restore CS0618
            account.UpdateStats();

            // Base damage 40 and base hull 200 each gain the equipped item's stat.
            Assert.Equal(40 + cannon.Damage, account.CalcUpgrade(UpgradeSlotType.Damage));
            Assert.Equal(200 + hull.Health, account.CalcUpgrade(UpgradeSlotType.Hull));
            // Speed 15 + 40 = 55 is held at 45, the cap the test's global stats give.
            Assert.Equal(45f, account.CalcUpgrade(UpgradeSlotType.Speed));
            // The item level sums GetValue of the equipped items; the empty slot adds nothing.
            Assert.Equal(cannon.GetValue() + hull.GetValue(), account.GetItemLevel());
        }

        [Theory]
        [InlineData(-1, 1f)]
        [InlineData(1, 2f)]
        [InlineData(9, 4f)]
        public void GetGlobalUpgradeValues_ClampsTheLevelToTheTable(int level, float expected)
        {
            // The level is clamped to the table: -1 reads the first entry (1), and 9, past the
            // end, reads the last (4).
            Assert.Equal(expected, ShipsWorld.GlobalStats().GetGlobalUpgradeValues(level));
        }

        /// <summary>
        /// An equipment list 400 high with slots of 100 (4 visible, 5 slots), its content laid out for
        /// count items as the scene holds it and scrolled to position before it opens.
        /// </summary>
        private static (SlotScroll<ShipEquipment>, ScrollRect) EquipmentList(int count, float position = 1f)
        {
            var go = new GameObject("EquipmentList");
            go.SetActive(false);
            // 400 high, the view holds four slots of 100.
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 400);
            var rect = go.AddComponent<ScrollRect>();
            rect.content = new GameObject("Content").AddComponent<RectTransform>();
            rect.content.SetParent(go.transform, false);
            // Content height is 100 per item, so 20 items give 2000, of which 1600 lies outside
            // the view.
            rect.content.sizeDelta = new Vector2(100, 100 * count);
            // Set before SlotScroll exists, this is the position the list was left at; the
            // ScrollRect moves the content to it at once.
            rect.verticalNormalizedPosition = position;
            var scroll = go.AddComponent<SlotScroll<ShipEquipment>>();
            scroll.SlotDrag = Child<ShipSlot>("Slot");
            scroll.KeyDrag = Child<ShipKey>("Key");
            // ScrollSlotSize matches the 100 per item in the content height, so a scroll offset
            // divided by 100 gives the first item shown.
            scroll.ScrollSlotSize = 100;
            scroll.InitialSlide = false;
            // Items are added while the object is inactive, so SlotScroll lays out with the full
            // list when enabled below.
            for (int i = 0; i < count; i++)
                scroll.scrollItemList.Add(ScriptableObject.CreateInstance<ShipEquipment>());
            go.SetActive(true);
            return (scroll, rect);
        }

        /// <summary>The list places of the items on the slots, top to bottom.</summary>
        private static int[] Shown(SlotScroll<ShipEquipment> scroll)
        {
            // Single fails the test if a slot holds no key or more than one; each key's item is
            // mapped back to its place in the list.
            return scroll.ActiveSlots.Select(s => scroll.scrollItemList.IndexOf(s.AttachedKeys.Single().item)).ToArray();
        }

        [Fact]
        public void EquipmentList_OpenedAndScrolled_EachSlotShowsTheItemsAtTheScrollPosition()
        {
            // The list was left a little way down; it opens at the top, where its position was saved.
            var (scroll, rect) = EquipmentList(20, 0.85f);
            // Four items fill the view and the fifth slot covers a row partly in sight.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Shown(scroll));
            rect.verticalNormalizedPosition = 0.5f; // the scrollbar dragged halfway
            // At 0.5 the content's top is 0.5 × 1600 = 800 above the view's top; 800 / 100 = 8, so
            // the slots show items 8 to 12.
            Assert.Equal(new[] { 8, 9, 10, 11, 12 }, Shown(scroll));
        }

        [Fact]
        public void EquipmentList_ShorterThanTheView_OpensWithASlotPerItem()
        {
            var (scroll, _) = EquipmentList(2); // padded to minimumSlots 3
            Assert.Equal(3, scroll.ActiveSlots.Count);
        }
    }
}
