/*
 * Covers the effects of settlement quests. Faction rewards on a claimed quest change
 * NationsManager affinities, and affinity values map to a relation and a rank. Settlement quests
 * loaded from a Resources path are listed, taken and completed on the governor page. GovernorPage
 * builds a governor menu whose single shop upgrade holds a quests tab pointing at one quest path,
 * together with the page and its row prefab. The last test takes a kill quest from that page
 * through a loaded battle and back to the page.
 */
using UnityEngine;
using WelbeVel.Hub;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;
using WelbeVel.Serialize;
using System.Collections.Generic;
using Xunit;

namespace WelbeVel.Tests
{
    public class J16_SettlementAffinity_Tests : GameTest
    {
        [Fact]
        public void ClaimingAQuestWithFactionRewards_AppliesThemInOrderClampedAndSavesThem()
        {
            SecurePlayerPrefs.DeleteLocal();
            QuestManager.Initialise();
            // NationsManager keeps its list in memory for the process: set the starting values.
            NationsManager.SetAffinity(Factions.British, 0.9f);
            NationsManager.SetAffinity(Factions.French, 0.5f);
            // This counts OnDataChanged notifications. The handler is removed in finally because
            // the event is static and outlives the test.
            int changed = 0;
            System.Action onChanged = () => changed++;
            NationsManager.OnDataChanged += onChanged;
            try
            {
                // Rewards are applied one at a time and clamped to the range 0 to 1. British goes
                // from 0.9 plus 0.3 to 1, then minus 0.3 to 0.7, not the 0.9 that a plain sum
                // would give. French goes from 0.5 minus 0.7 to 0. The Factions.None entry is
                // ignored and leaves no save entry.
                var data = new QuestData
                {
                    QuestType = QuestType.Kill, Amount = 1, FactionType = Factions.Pirate, RewardType = ItemType.GoldCoins,
                    FactionRewards = new[]
                    {
                        new FactionReward { FactionType = Factions.British, value = 0.3f },
                        new FactionReward { FactionType = Factions.British, value = -0.3f },
                        new FactionReward { FactionType = Factions.French, value = -0.7f },
                        new FactionReward { FactionType = Factions.None, value = 0.2f },
                    }
                };
                var quest = QuestManager.CreateQuest(new Quest(data));
                QuestManager.ClaimQuest(quest, Vector3.zero);
            }
            finally
            {
                NationsManager.OnDataChanged -= onChanged;
            }

            Assert.Equal(0.7f, NationsManager.GetAffinity(Factions.British), 4);
            Assert.Equal(0f, NationsManager.GetAffinity(Factions.French), 4);
            Assert.Null(NationsManager.GetNationsSaveData(Factions.None));
            // There is one notification for the whole claim, not one per reward.
            Assert.Equal(1, changed);
            // The claim also writes the affinities as an XML list under the NationsSaveData key.
            var saved = SerializeToString.XmlDeserializeFromString<List<NationsManager.NationsSaveData>>(SecurePlayerPrefs.GetString("NationsSaveData", string.Empty));
            Assert.Equal(0.7f, saved.Find(n => n.FactionType == Factions.British).Affinity, 4);
        }

        [Theory]
        [InlineData(0.5f, RelationType.NeutralWith, 2)]
        [InlineData(1f, RelationType.FriendsWith, -1)]
        public void AffinityBands_GiveRelationAndRank(float affinity, RelationType relation, int rank)
        {
            Assert.Equal(relation, NationsManager.GetRelationshipType(affinity));
            // A negative rank marks a row whose rank is not checked, as with affinity 1.
            if (rank >= 0)
                Assert.Equal(rank, NationsManager.GetRank(affinity));
        }

        [Fact]
        public void GovernorPage_ListsTheSettlementQuestGivenUnderItsResourcesPath()
        {
            ShipsWorld.Database(ScriptableObject.CreateInstance<GlobalStats>()).SettlementData = ScriptableObject.CreateInstance<SettlementGlobalData>();
            var quest = ScriptableObject.CreateInstance<SettlementSimpleKillQuest>();
            quest.name = "KillPirates";
            ResourcesFolder.Put("Settlements/Havana/KillPirates", quest); // as Unity's build packs the Resources folder

            // The tab's single path yields exactly one row, and its title text is the loaded
            // quest's Title.
            var shown = Assert.Single(GovernorPage("Settlements/Havana/KillPirates").GetComponentsInChildren<GovernorQuestItem>());
            Assert.Equal(quest.Title, shown.TitleText.text);
        }

        [Fact]
        public void TwoSpanishKillsInALoadedBattle_CompleteTheGovernorsKillQuest_WhichItsPageOffersToClaim()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats()).SettlementData = ScriptableObject.CreateInstance<SettlementGlobalData>();
            QuestManager.Initialise();
            var kill = ScriptableObject.CreateInstance<SettlementSimpleKillQuest>();
            kill.EnemyFaction = Factions.Spanish;
            kill.Amount = 2;
            ResourcesFolder.Put("Settlements/Havana/KillSpanish", kill);
            // Pressing the row's quest button takes the kill quest that the battle below
            // progresses.
            GovernorPage("Settlements/Havana/KillSpanish").GetComponentInChildren<GovernorQuestItem>().QuestButton.onClick.Invoke();

            Account.Instance.CurrentPlayerShipData = ShipsWorld.Ship("Sloop");
            // A CurrentEnemy made without running any constructor gives the gameplay load a
            // non-null enemy. It is set back to null once the kills are done.
            PlayerData.CurrentEnemy = (MissionMap.EnemyShipData)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MissionMap.EnemyShipData));
            LoadInScenes.Instance.LoadGameplay();
            // Waits up to 300 frames for the Essentials scene to finish loading.
            Assert.True(FrameLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName("Essentials").isLoaded, 300));
            new GameObject("GameManager").AddComponent<GameManager>(); // the battle scene's manager
            // Two inactive ships of the Spanish faction, each reported through
            // EventManager.EnemyKilled, meet the quest's target of 2 Spanish kills.
            for (int i = 0; i < 2; i++)
            {
                var ship = new GameObject("Spanish");
                ship.SetActive(false);
                ship.AddComponent<CharacterShip>().Faction = Factions.Spanish;
                EventManager.EnemyKilled(ship.transform);
            }
            PlayerData.CurrentEnemy = null;

            // A new page over the same path shows the completed quest as ready to claim.
            var row = GovernorPage("Settlements/Havana/KillSpanish").GetComponentInChildren<GovernorQuestItem>();
            Assert.Equal(GovernorQuestItem.GovernorQuestState.Claim, row.CurrentState);
        }

        /// <summary>
        /// Returns the page already active. Its MenuData, Content and row prefab are set first, so
        /// its enable-time code lists the quest at the tab's path.
        /// </summary>
        private static SettlementQuestsUI GovernorPage(string questPath)
        {
            var governor = ScriptableObject.CreateInstance<MenuBaseData>();
            var tab = ScriptableObject.CreateInstance<SettlementQuestsTab>();
            tab.SettlementQuestData = new[] { new ResourceSettlementQuest { Path = questPath } };
            tab.MenuBaseData = governor;
            var upgrade = ScriptableObject.CreateInstance<ShopUpgrade>();
            upgrade.MenuTabs.Add(tab);
            governor.Addons = new MenuAddon[] { ScriptableObject.CreateInstance<SettlementAddon>() };
            governor.ShopUpgrades = new[] { upgrade };

            // The row prefab stays inactive and is not under the page. The rows found later are
            // copies that the page makes under Content, which is the page's own transform.
            var rowObject = new GameObject("Row");
            rowObject.SetActive(false);
            var row = rowObject.AddComponent<GovernorQuestItem>();
            row.QuestButton = rowObject.AddComponent<UnityEngine.UI.Button>();
            row.TitleText = rowObject.AddComponent<UnityEngine.UI.Text>();
            var pageObject = new GameObject("GovernorPage");
            pageObject.SetActive(false);
            var page = pageObject.AddComponent<SettlementQuestsUI>();
            page.GovernorQuestPrefab = row;
            page.Content = pageObject.transform;
            page.ComingSoonObject = new GameObject("ComingSoon");
            page.MenuData = governor;
            pageObject.SetActive(true);
            return page;
        }
    }
}
