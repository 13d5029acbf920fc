/*
 * Checks how QuestManager picks the current main and story quest from a one-entry questline in
 * Database.Instance, using the Account.Instance level and quest index and the PlayerPrefs
 * acceptance flags. The constructor runs before every test, and it clears local secure prefs
 * before Initialise so no saved quest state carries over.
 */
using UnityEngine;
using WelbeVel.Quests;
using Xunit;

namespace WelbeVel.Tests
{
    public class J14_StoryQuestline_Tests : GameTest
    {
        public J14_StoryQuestline_Tests()
        {
            SecurePlayerPrefs.DeleteLocal();
            QuestManager.Initialise();
        }

        [Fact]
        public void CheckMainQuest_GatesOnLevel_ThenWaitsForAcceptance_ThenSendsToTheMissionLocation()
        {
            var line = ScriptableObject.CreateInstance<MainQuestline>();
            line.MainQuestLineProperties = new[] { new MainQuestProperties { ID = MainQuestID.MainQuest1, LevelRequired = 5, MissionLocation = LocationID.Island_Cuba } };
            Database.Instance.MainQuestline = line;
            Account.Instance.CurrentMainQuestIndex = 0;
            PlayerPrefs.SetInt("AcceptedMainQuest", 1);

            // Level 3 is under the required 5, so the check returns false. It puts up a LevelUp
            // ReachLevel quest whose Amount is that level, and it resets the acceptance flag to 0.
            Account.Instance.Level = 3;
            Assert.False(QuestManager.CheckMainQuest());
            var gate = QuestManager.GetQuest<MainStoryQuestData>();
            Assert.Equal(MainQuestID.LevelUp, gate.MainQuestID);
            Assert.Equal(QuestType.ReachLevel, gate.QuestType);
            Assert.Equal(5u, gate.Amount);
            Assert.Equal(0, PlayerPrefs.GetInt("AcceptedMainQuest", -1));

            Account.Instance.Level = 5;
            // At level 5 the check returns true but keeps the LevelUp quest, because the flag is
            // still 0.
            Assert.True(QuestManager.CheckMainQuest());
            Assert.Equal(MainQuestID.LevelUp, QuestManager.GetQuest<MainStoryQuestData>().MainQuestID);

            PlayerPrefs.SetInt("AcceptedMainQuest", 1);
            Assert.False(QuestManager.CheckMainQuest());
            var main = QuestManager.GetQuest<MainStoryQuestData>();
            Assert.Equal(MainQuestID.MainQuest1, main.MainQuestID);
            Assert.Equal(QuestType.ReachLocation, main.QuestType);
            Assert.Equal(LocationID.Island_Cuba, main.LocationID);
            Assert.Equal((uint)RewardManager.GetMainQuestReward(5), main.Reward);

            // Index 1 is past the one entry, so no main quest remains.
            Account.Instance.CurrentMainQuestIndex = 1;
            Assert.False(QuestManager.CheckMainQuest());
            Assert.Null(QuestManager.MainQuest);
        }

        [Theory]
        [InlineData(StoryQuestID.StoryQuest1, false, StoryQuestID.StoryQuest1)]
        [InlineData(StoryQuestID.StoryQuest3, true, StoryQuestID.LevelUp)]
        public void CheckStoryQuest_OnlyTheFirstStoryQuestsSkipAcceptance(StoryQuestID id, bool waitsForAccept, StoryQuestID expected)
        {
            var line = ScriptableObject.CreateInstance<StoryQuestline>();
            line.StoryQuestLineProperties = new[] { new StoryQuestProperties { ID = id, LevelRequired = 2 } };
            Database.Instance.StoryQuestline = line;
            Account.Instance.CurrentStoryQuestIndex = 0;
            Account.Instance.Level = 2;
            PlayerPrefs.SetInt("AcceptedStoryQuest", 0);
            QuestManager.ClearStoryQuest();

            // Level 2 meets the requirement. StoryQuest1 becomes current at once and returns
            // false, while StoryQuest3 returns true with a LevelUp quest waiting for acceptance.
            Assert.Equal(waitsForAccept, QuestManager.CheckStoryQuest());
            Assert.Equal(expected, QuestManager.GetQuest<StoryQuestData>().StoryQuestID);
        }
    }
}
