/*
 * Tests settings and the new-game reset. The first test seeds secure prefs and empty database
 * assets, builds a NewGame component, resets, and checks that progress is wiped while bought
 * currency stays. The second boots the game, saves progress, waits for the cloud save, resets,
 * then boots again to check that the reset values hold in the next run. The third saves quality
 * settings, changes one, and loads them back.
 */
using UnityEngine;
using WelbeVel.Cloud;
using WelbeVel.Quality;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>J36 Settings and new game: quality settings kept across loads; a new game keeps bought currency only.</summary>
    public class J36_Settings_Tests : GameTest
    {
        [Fact]
        public void NewGame_WipesProgressButKeepsBoughtCurrencyAndAdFreedom()
        {
            // Starts from empty secure prefs, so only the four keys below exist before the reset.
            SecurePlayerPrefs.DeleteAll();
            SecurePlayerPrefs.SetInt("PurchasedCurrency", 50);
            // Hard currency is expected to become the bought amount: 900 here turns into the 50
            // set above.
            SecurePlayerPrefs.SetInt("HardCurrency", 900);
            SecurePlayerPrefs.SetInt("IAPCurrency", 40);
            SecurePlayerPrefs.SetInt("Hub_tutorial", 1);
            // The account and quest-line assets aren't in the tree: the account reads the warehouse range, and the
            // quest lines stand with no quest left.
            Database.Instance.GlobalStats = ScriptableObject.CreateInstance<GlobalStats>();
            Database.Instance.GlobalStats.WarehouseMaxStackSize = new MinMax();
            Database.Instance.MainQuestline = ScriptableObject.CreateInstance<MainQuestline>();
            Database.Instance.MainQuestline.MainQuestLineProperties = new MainQuestProperties[0];
            Database.Instance.StoryQuestline = ScriptableObject.CreateInstance<StoryQuestline>();
            Database.Instance.StoryQuestline.StoryQuestLineProperties = new StoryQuestProperties[0];

            var go = new GameObject("NewGame");
            // Kept inactive until the button and warning objects are assigned, so they exist when
            // the component starts.
            go.SetActive(false);
            var newGame = go.AddComponent<NewGame>();
            newGame.NewGameButton = new GameObject("NewGameButton");
            newGame.NewGameWarning = new GameObject("NewGameWarning");
            go.SetActive(true);

            newGame.ResetPlayerPrefs();

            Assert.Equal(0, SecurePlayerPrefs.GetInt("Hub_tutorial", 0));
            Assert.Equal(50, Account.Instance.HardCurrency);
            Assert.Equal(5, Account.Instance.IAPCurrency); // none bought: back to the starting 5
            // Read with a default of 1, so 0 shows that the reset wrote the key as 0.
            Assert.Equal(0, SecurePlayerPrefs.GetInt("CanShowAd", 1));
        }

        [Fact]
        public void NewGame_ComesBackAtLevelZeroWithTheHubTutorialUnset_AlsoInTheNextRun()
        {
            Assert.Equal("1", Program.Boot(900));
            Database.Instance.GlobalStats = ScriptableObject.CreateInstance<GlobalStats>();
            Database.Instance.GlobalStats.WarehouseMaxStackSize = new MinMax();
            SecurePlayerPrefs.SetInt("Level", 6);
            SecurePlayerPrefs.SetInt("Hub_tutorial", 1);
            SecurePlayerPrefs.SetInt("PurchasedCurrency", 50);
            SecurePlayerPrefs.Save();
            // Waits at most 300 frames for the cloud save to finish, so the reset does not overlap
            // it.
            Assert.True(FrameLoop.RunUntil(() => !CloudDatabase.IsSaving, 300));

            new GameObject("NewGame").AddComponent<NewGame>().ResetPlayerPrefs();
            // Thirty frames give the reset time to reach the account and the cloud store before
            // the checks.
            FrameLoop.Run(30);
            Assert.Equal(0, Account.Instance.Level);
            Assert.Equal(0, SecurePlayerPrefs.GetInt("Hub_tutorial", 0));
            Assert.Equal(50, CloudDatabase.GetInt("PurchasedCurrency", 0)); // in the cloud save the game writes next

            // Closed before its next save: the next run finds no old cloud save.
            FrameLoop.Reset();
            ClearSaveState();
            Assert.Equal("1", Program.Boot(900));
            // Both keys are read with a default of 0, so a 0 means the second boot restored
            // neither the level 6 nor the tutorial flag saved before the reset.
            Assert.Equal(0, SecurePlayerPrefs.GetInt("Level", 0));
            Assert.Equal(0, SecurePlayerPrefs.GetInt("Hub_tutorial", 0));
        }

        [Fact]
        public void QualitySettings_SavedTextureQualityIsAppliedOnTheNextLoad()
        {
            QualityManager.TextureQuality = 2;
            QualityManager.AntiAliasing = 1;
            QualityManager.Save();

            // Overwritten after saving, so Load must bring back 2 from the saved value.
            QualityManager.TextureQuality = 0;
            QualityManager.Load();

            Assert.Equal(2, QualityManager.TextureQuality);
            // Loading also applies the texture quality to Unity's masterTextureLimit, here 2.
            Assert.Equal(2, QualitySettings.masterTextureLimit);
            Assert.Equal(1, QualityManager.AntiAliasing);
        }
    }
}
