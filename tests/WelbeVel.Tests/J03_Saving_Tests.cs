using UnityEngine;
using WelbeVel.Cloud;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J03 Saving: SecurePlayerPrefs writes through to the Play Games cloud save (a file under persistentDataPath
    /// here); its local file sits on a fixed Android path that doesn't exist on this machine.
    /// </summary>
    public class J03_Saving_Tests : GameTest
    {
        [Fact]
        public void SavedValues_ComeBackFromTheCloudSaveAfterItIsLoadedAgain()
        {
            Assert.Equal("1", Program.Boot(900));
            SecurePlayerPrefs.SetInt("J03_Gold", 1234);
            SecurePlayerPrefs.SetString("J03_Ship", "Brig");
            SecurePlayerPrefs.Save();
            Assert.True(FrameLoop.RunUntil(() => !CloudDatabase.IsSaving, 300));

            CloudDatabase.ClearCurrentData();
            Assert.Equal(-1, CloudDatabase.GetInt("J03_Gold", -1));
            CloudDatabase.Load();
            Assert.True(FrameLoop.RunUntil(() => CloudDatabase.Instance.HasLoaded, 300));

            Assert.Equal(1234, CloudDatabase.GetInt("J03_Gold", -1));
            Assert.Equal("Brig", CloudDatabase.GetString("J03_Ship", null));
        }

        [Fact]
        public void OnSocialLogin_KeepsASaveMadeBeforeSigningInAndWipesTheLocalSaveOfAnotherPlayer()
        {
            Assert.Equal("1", Program.Boot(900));
            SecurePlayerPrefs.SetIntLocal("J03_Local", 9);
            SecurePlayerPrefs.GetSaveData().SocialID = Social.localUser.id;
            Assert.True(SecurePlayerPrefs.OnSocialLogin());
            Assert.True(SecurePlayerPrefs.GetSaveData().IntValues.ContainsKey("J03_Local"));

            // Played without signing in: the save holds no social id yet.
            SecurePlayerPrefs.GetSaveData().SocialID = "";
            Assert.True(SecurePlayerPrefs.OnSocialLogin());
            Assert.True(SecurePlayerPrefs.GetSaveData().IntValues.ContainsKey("J03_Local"));

            SecurePlayerPrefs.GetSaveData().SocialID = Social.localUser.id + "-other";
            Assert.False(SecurePlayerPrefs.OnSocialLogin());
            Assert.False(SecurePlayerPrefs.GetSaveData().IntValues.ContainsKey("J03_Local"));
        }

        [Fact]
        public void AChangeAfterTheLastSave_IsReadBackAfterQuittingAndStartingAgain()
        {
            Assert.Equal("1", Program.Boot(900));
            Account.Instance.Level = 7;
            SecurePlayerPrefs.SetInt("J03_Key", 5);
            Application.Quit();

            // A new start: a new process, with the data folder kept.
            FrameLoop.Reset();
            ClearSaveState();
            Assert.Equal("1", Program.Boot(900));

            Assert.Equal(7, Account.Instance.Level);
            Assert.Equal(5, SecurePlayerPrefs.GetInt("J03_Key", 0));
        }
    }
}
