using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;
using Xunit;

namespace WelbeVel.Tests
{
    public class J15_SideQuests_Tests : GameTest
    {
        public J15_SideQuests_Tests()
        {
            SecurePlayerPrefs.DeleteLocal();
            QuestManager.Initialise();
        }

        [Fact]
        public void KillQuest_CountsKillsOfItsFaction_AndClaimPaysGoldAndRemovesIt()
        {
            var quest = QuestManager.CreateQuest(QuestType.Kill, Factions.Spanish, 2, 50, ItemType.GoldCoins, 0);
            Assert.True(QuestManager.IsFactionRequiredByQuest(Factions.Spanish));

            QuestManager.HandleProgression(Factions.Dutch, 1);
            QuestManager.HandleProgression(Factions.Spanish, 1);
            QuestManager.HandleProgression(Factions.Spanish, 1);
            Assert.Equal(2u, quest.QuestData.CurrentAmount);
            Assert.False(QuestManager.IsFactionRequiredByQuest(Factions.Spanish));

            int gold = Account.Instance.HardCurrencyProperty.Property;
            QuestManager.ClaimQuest(quest, Vector3.zero);

            Assert.Equal(gold + 50, Account.Instance.HardCurrencyProperty.Property);
            Assert.Empty(QuestManager.Quests);
            Assert.Equal(0, QuestManager.TotalQuestsCount);
            Assert.Empty(Account.Instance.QuestData.Property);
        }

        [Fact]
        public void QuestList_IsCappedAtMax_AndAbandonFreesASlotInTheSavedList()
        {
            for (int i = 0; i < QuestManager.QUESTS_MAX; i++)
                Assert.NotNull(QuestManager.CreateQuest(QuestType.Kill, Factions.Pirate, 3, 10, ItemType.GoldCoins, 0));
            Assert.Null(QuestManager.CreateQuest(QuestType.Kill, Factions.Pirate, 3, 10, ItemType.GoldCoins, 0));

            QuestManager.AbandonQuest(QuestManager.Quests[0]);
            Assert.Equal(QuestManager.QUESTS_MAX - 1, Account.Instance.QuestData.Property.Count);

            QuestManager.Initialise();
            Assert.Equal(QuestManager.QUESTS_MAX - 1, QuestManager.TotalQuestsCount);
            Assert.NotNull(QuestManager.CreateQuest(QuestType.Kill, Factions.Pirate, 3, 10, ItemType.GoldCoins, 0));
        }

        [Fact]
        public void HubStock_DrivesCollectQuests_ButNotDeliverQuests()
        {
            var collect = QuestManager.CreateQuest(QuestType.Collect, ItemType.Lumber, 5, 10, ItemType.GoldCoins, 0, InventoryType.HubInventory);
            var deliver = QuestManager.CreateQuest(QuestType.Deliver, ItemType.Lumber, LocationID.Settlement_Nassau, 5, 10, ItemType.GoldCoins, 0, InventoryType.ShipInventory);
            Assert.True(QuestManager.IsItemRequiredByQuest(ItemType.Lumber));
            Account.Instance.WarehouseStackSize.Property = 100;

            Account.Instance.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.Lumber, 3));
            Assert.Equal(3u, collect.QuestData.CurrentAmount);
            Assert.False(QuestManager.IsLocationRequiredByQuest(LocationID.Hub));

            Account.Instance.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.Lumber, 2));
            Assert.Equal(5u, collect.QuestData.CurrentAmount);
            Assert.Equal(0u, deliver.QuestData.CurrentAmount);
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
            do offered = QuestGenerator.GenerateQuest(true, false); while (offered.QuestData.QuestType != QuestType.Kill);

            var quest = QuestManager.CreateQuest(offered);
            QuestManager.HandleProgression(quest.QuestData.FactionType, quest.QuestData.Amount);
            int gold = Account.Instance.HardCurrencyProperty.Property;
            QuestManager.ClaimQuest(quest, Vector3.zero);

            Assert.True(quest.QuestData.Reward > 0);
            Assert.Equal(gold + (int)quest.QuestData.Reward, Account.Instance.HardCurrencyProperty.Property);
        }
    }
}
