/*
 * Exercises side quests from start to finish. QuestManager creates, progresses, claims and
 * abandons quests held in QuestManager.Quests and saved in Account.Instance.QuestData, and
 * inventory changes feed collect quests. QuestGenerator offers become accepted quests through the
 * hub quest pages. OfferKillQuests fills QuestGenerator.GeneratedQuestData directly, and Page and
 * Slot build a page and its quest cards the way a scene would, so the tests can press the accept
 * button.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;
using Xunit;

namespace WelbeVel.Tests
{
    public class J15_SideQuests_Tests : GameTest
    {
        public J15_SideQuests_Tests()
        {
            // This is cleared before Initialise so that quests saved by a previous test are not
            // reloaded into QuestManager.
            SecurePlayerPrefs.DeleteLocal();
            QuestManager.Initialise();
        }

        [Fact]
        public void KillQuest_CountsKillsOfItsFaction_AndClaimPaysGoldAndRemovesIt()
        {
            // After the quest type come the faction to kill, a target of 2 kills, and a reward of
            // 50 GoldCoins.
            var quest = QuestManager.CreateQuest(QuestType.Kill, Factions.Spanish, 2, 50, ItemType.GoldCoins, 0);
            Assert.True(QuestManager.IsFactionRequiredByQuest(Factions.Spanish));

            // The Dutch kill does not count. The two Spanish kills bring CurrentAmount to the
            // target of 2, and after that the faction is no longer reported as needed.
            QuestManager.HandleProgression(Factions.Dutch, 1);
            QuestManager.HandleProgression(Factions.Spanish, 1);
            QuestManager.HandleProgression(Factions.Spanish, 1);
            Assert.Equal(2u, quest.QuestData.CurrentAmount);
            Assert.False(QuestManager.IsFactionRequiredByQuest(Factions.Spanish));

            int gold = Account.Instance.HardCurrencyProperty.Property;
            // Claiming pays the 50 reward into hard currency. It also removes the quest from the
            // live list, the count and the saved account data.
            QuestManager.ClaimQuest(quest, Vector3.zero);

            Assert.Equal(gold + 50, Account.Instance.HardCurrencyProperty.Property);
            Assert.Empty(QuestManager.Quests);
            Assert.Equal(0, QuestManager.TotalQuestsCount);
            Assert.Empty(Account.Instance.QuestData.Property);
        }

        [Fact]
        public void QuestList_IsCappedAtMax_AndAbandonFreesASlotInTheSavedList()
        {
            // These calls fill every slot, and one more create returns null instead of a quest.
            for (int i = 0; i < QuestManager.QUESTS_MAX; i++)
                Assert.NotNull(QuestManager.CreateQuest(QuestType.Kill, Factions.Pirate, 3, 10, ItemType.GoldCoins, 0));
            Assert.Null(QuestManager.CreateQuest(QuestType.Kill, Factions.Pirate, 3, 10, ItemType.GoldCoins, 0));

            // Abandoning rewrites the saved list. Reinitialising from it then loads QUESTS_MAX - 1
            // quests and leaves room for one new quest.
            QuestManager.AbandonQuest(QuestManager.Quests[0]);
            Assert.Equal(QuestManager.QUESTS_MAX - 1, Account.Instance.QuestData.Property.Count);

            QuestManager.Initialise();
            Assert.Equal(QuestManager.QUESTS_MAX - 1, QuestManager.TotalQuestsCount);
            Assert.NotNull(QuestManager.CreateQuest(QuestType.Kill, Factions.Pirate, 3, 10, ItemType.GoldCoins, 0));
        }

        [Fact]
        public void HubStock_DrivesCollectQuests_ButNotDeliverQuests()
        {
            // The collect quest reads hub stock and the deliver quest reads ship inventory, both
            // for 5 lumber.
            var collect = QuestManager.CreateQuest(QuestType.Collect, ItemType.Lumber, 5, 10, ItemType.GoldCoins, 0, InventoryType.HubInventory);
            var deliver = QuestManager.CreateQuest(QuestType.Deliver, ItemType.Lumber, LocationID.Settlement_Nassau, 5, 10, ItemType.GoldCoins, 0, InventoryType.ShipInventory);
            Assert.True(QuestManager.IsItemRequiredByQuest(ItemType.Lumber));
            Account.Instance.WarehouseStackSize.Property = 100;

            // With 3 of 5 lumber the collect quest is unfinished, so the hub is not yet a location
            // any quest needs.
            Account.Instance.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.Lumber, 3));
            Assert.Equal(3u, collect.QuestData.CurrentAmount);
            Assert.False(QuestManager.IsLocationRequiredByQuest(LocationID.Hub));

            Account.Instance.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.Lumber, 2));
            Assert.Equal(5u, collect.QuestData.CurrentAmount);
            Assert.Equal(0u, deliver.QuestData.CurrentAmount);
            // With 5 lumber the collect quest is complete and the hub becomes a needed location.
            // Lumber stays needed through the deliver quest, which hub stock leaves at 0, so
            // Nassau is not needed yet.
            Assert.True(QuestManager.IsLocationRequiredByQuest(LocationID.Hub));
            Assert.True(QuestManager.IsItemRequiredByQuest(ItemType.Lumber));
            Assert.False(QuestManager.IsLocationRequiredByQuest(LocationID.Settlement_Nassau));
        }

        [Fact]
        public void GeneratedKillQuest_ClaimedPaysItsGold()
        {
            var settlement = ScriptableObject.CreateInstance<WelbeVel.Hub.SettlementAddon>(); // a deliver quest's address
            settlement.Location = LocationID.Settlement_Nassau;
            var shop = ScriptableObject.CreateInstance<WelbeVel.Hub.ShopData>();
            shop.Addons = new WelbeVel.Hub.MenuAddon[] { settlement };
            Database.Instance.Settlements.Add(shop);
            Database.Instance.SettlementData = ScriptableObject.CreateInstance<SettlementGlobalData>();
            Quest offered;
            // Quests are generated until a Kill quest comes out, because only a kill count can be
            // driven through HandleProgression here.
            do offered = QuestGenerator.GenerateQuest(true, false); while (offered.QuestData.QuestType != QuestType.Kill);

            var quest = QuestManager.CreateQuest(offered);
            // Progress is added by the full Amount in one call, which completes the quest before
            // the claim.
            QuestManager.HandleProgression(quest.QuestData.FactionType, quest.QuestData.Amount);
            int gold = Account.Instance.HardCurrencyProperty.Property;
            QuestManager.ClaimQuest(quest, Vector3.zero);

            Assert.True(quest.QuestData.Reward > 0);
            Assert.Equal(gold + (int)quest.QuestData.Reward, Account.Instance.HardCurrencyProperty.Property);
        }

        [Fact]
        public void HubQuestPage_AcceptedQuestIsNotOfferedAgain_AndTheDailyPageKeepsOneHandlerASlot()
        {
            // This offers one Kill quest on the plain page and one on the daily page.
            OfferKillQuests(1, false, true);
            var offered = QuestGenerator.GeneratedQuestData[0].Quests[0];
            var page = Page<WelbeVel.Hub.QuestGiver>();
            var slot = page.QuestSlots[0];
            Assert.Same(offered, slot.Quest);

            // Turning the page off and on re-runs its enable-time setup. The accepted offer must
            // not come back, so the slot stays hidden and a second accept adds nothing.
            slot.AcceptQuest(); // the accept panel's confirm button
            page.gameObject.SetActive(false);
            page.gameObject.SetActive(true);
            Assert.False(slot.gameObject.activeSelf);
            slot.AcceptQuest();
            Assert.Single(QuestManager.Quests);

            // The daily page's first slot must hold exactly one OnAccept handler, counted through
            // the delegate's invocation list.
            Assert.Single(Page<WelbeVel.Hub.DailyQuestPage>().QuestSlots[0].OnAccept.GetInvocationList());
        }

        [Fact]
        public void HubQuestPage_ASlotLeftWithoutAnOffer_OffersNothing()
        {
            // This makes three offers for three slots, on the plain page only.
            OfferKillQuests(3, false);
            var slots = Page<WelbeVel.Hub.QuestGiver>(3).QuestSlots;

            slots[0].AcceptQuest(); // the accept panel's confirm button; the offers shift down a slot
            slots[1].AcceptQuest();
            // After two accepts the third slot is hidden, and pressing it must not add a third
            // quest.
            Assert.False(slots[2].gameObject.activeSelf);
            slots[2].AcceptQuest(); // it offered the quest just accepted from slot 1
            Assert.Equal(2, QuestManager.Quests.Count);
        }

        /// <summary>
        /// count Kill quests offered to the plain page and, if asked, to the daily page, as the
        /// generator keeps them.
        /// </summary>
        private static void OfferKillQuests(int count, params bool[] dailies)
        {
            // These are database entries for the reward item, faction and quest type that the
            // offers below use.
            Database.Instance.Items.Add(new Database.Item { Type = ItemType.GoldCoins });
            Database.Instance.Factions.Add(new Database.Faction { Type = Factions.Spanish });
            Database.Instance.QuestIcons.Add(new Database.QuestIcon { QuestType = QuestType.Kill });
            // Earlier offers are cleared, so each dailies flag adds exactly one
            // GeneratedQuestsInfo. Each one holds count fresh Kill quests of 2 Spanish kills for
            // 10 gold.
            QuestGenerator.GeneratedQuestData.Clear();
            foreach (bool daily in dailies)
            {
                var quests = new List<Quest>();
                for (int i = 0; i < count; i++)
                    quests.Add(new Quest(new QuestData { QuestType = QuestType.Kill, FactionType = Factions.Spanish, Amount = 2, Reward = 10, RewardType = ItemType.GoldCoins }));
                QuestGenerator.GeneratedQuestData.Add(new QuestGenerator.GeneratedQuestsInfo { NoCollect = true, IsDaily = daily, MaxQuests = count, Quests = quests });
            }
        }

        /// <summary>
        /// The page is built inactive and switched on only after its slots and MenuData are set, so
        /// its enable-time code finds them filled.
        /// </summary>
        private static T Page<T>(int slots = 1) where T : WelbeVel.Hub.QuestGiver
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var page = go.AddComponent<T>();
            page.QuestSlots = new QuestObjectiveUI[slots];
            for (int i = 0; i < slots; i++)
                page.QuestSlots[i] = Slot();
            page.MenuData = ScriptableObject.CreateInstance<WelbeVel.Hub.MenuBaseData>();
            go.SetActive(true);
            return page;
        }

        /// <summary>
        /// Builds a quest card with its serialized fields filled. A GameObject field gets a new
        /// object, a GameObject array gets an empty array, and a component field gets a component
        /// of that type on a new object.
        /// </summary>
        private static QuestObjectiveUI Slot()
        {
            var slotObject = new GameObject("QuestSlot");
            slotObject.SetActive(false);
            var slot = slotObject.AddComponent<QuestObjectiveUI>();
            // The card's inspector fields, as its prefab holds them.
            foreach (var field in typeof(QuestObjectiveUI).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Private fields without SerializeField are skipped, since no prefab would fill
                // them.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                    continue;
                if (field.FieldType == typeof(GameObject))
                    field.SetValue(slot, new GameObject(field.Name));
                else if (field.FieldType == typeof(GameObject[]))
                    field.SetValue(slot, new GameObject[0]);
                else if (typeof(Component).IsAssignableFrom(field.FieldType))
                    field.SetValue(slot, new GameObject(field.Name).AddComponent(field.FieldType));
                // Each UIButton field gets its own empty onClick event, so the card's code has an
                // event to add listeners to.
                if (field.GetValue(slot) is WelbeVel.UI.UIButton button)
                    button.onClick = new UnityEvent();
            }
            return slot;
        }
    }
}
