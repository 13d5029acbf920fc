/*
 * Tests the cheat menu: stepping the time scale, lowering the level, shifting the protected clock,
 * overriding a remote config key and adding gems. The constructor builds the CheatMenu on an
 * inactive object and sets its panel, text and dropdown before activating it, so the component's
 * start-up code already sees its references. Each test then calls one cheat and checks shared
 * singletons such as Time, Account, ProtectedTime and SecurePlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.GemMine;
using Config = WelbeVel.RemoteConfig.RemoteConfig;
using WelbeVel.SocialPlatforms;
using WelbeVel.TimeTools;
using Xunit;

namespace WelbeVel.Tests
{
    public class J39_Cheats_Tests : GameTest
    {
        private readonly CheatMenu menu;
        private readonly GameObject panel;

        public J39_Cheats_Tests()
        {
            // Test mode stays off: the IAP catalogue here has none.
            panel = new GameObject("CheatPanel");
            var go = new GameObject("Cheats");
            go.SetActive(false);
            menu = go.AddComponent<CheatMenu>();
            menu.CheatMenuObj = panel;
            menu.TimeScaleText = go.AddComponent<Text>();
            menu.RemoteConfigDropdown = go.AddComponent<Dropdown>();
            go.SetActive(true);
        }

        [Fact]
        public void WithoutTestMode_ThePanelIsHiddenAndNothingIsSetUp()
        {
            // With test mode off, start-up leaves the panel inactive and never fills the remote
            // config dropdown.
            Assert.False(panel.activeSelf);
            Assert.Empty(menu.RemoteConfigDropdown.options);
        }

        [Fact]
        public void TimeScale_StepsByAHalfAndStopsAtZero()
        {
            // The run starts from a known 1 so the trace is exact: 1 + 0.5 = 1.5, then four
            // subtractions give 1, 0.5 and 0, and the fourth stays at 0 instead of -0.5.
            Time.timeScale = 1f;

            menu.AddTimeScale();
            Assert.Equal(1.5f, Time.timeScale);
            menu.SubtractTimeScale();
            menu.SubtractTimeScale();
            menu.SubtractTimeScale();
            menu.SubtractTimeScale();
            Assert.Equal(0f, Time.timeScale);
            // The label shows the clamped value, so it is refreshed after every step.
            Assert.Equal("TimeScale(0)", menu.TimeScaleText.text);
        }

        [Fact]
        public void SubtractLevel_NeverGoesBelowOne()
        {
            // A level that changes runs the quest checks, which need the game's quest assets.
            Account.Instance.Level = 1;
            // The level-up stat is read first: if it is unchanged afterwards, no level change was
            // processed at the floor of one.
            long levelUps = PlayerStatsManager.Instance.GetStat("leveled_up");

            menu.SubtractLevel();

            Assert.Equal(1, Account.Instance.Level);
            Assert.Equal(levelUps, PlayerStatsManager.Instance.GetStat("leveled_up"));
        }

        [Fact]
        public void CheatTime_ShiftsTheProtectedClock_AndIgnoresText()
        {
            // A number string is applied as the offset in minutes. The text call neither adds to
            // that offset nor clears it, so it stays at 30.
            menu.ChangeCheatTime("30");
            menu.ChangeCheatTime("half an hour");

            Assert.Equal(30, ProtectedTime.Instance.CheatTime);
            // The half-minute margin absorbs the time spent between the calls.
            Assert.InRange((ProtectedTime.GetUTCTime() - System.DateTime.UtcNow).TotalMinutes, 29.5, 30.5);
            // Puts the offset back to zero, because ProtectedTime.Instance outlives this test.
            menu.ChangeCheatTime("0");
        }

        [Fact]
        public void RemoteConfigCheat_OverridesTheKey_AndAddGemsCheatAddsTen()
        {
            // The override is given as a string and read back through GetInt as 1.
            Config.SetKeyCheat("houseads", "1");
            Assert.Equal(1, Config.GetInt("houseads"));

            // The count is read first. Two separate AddGemsCheat components each add ten, so the
            // total rises by 20.
            int gems = SecurePlayerPrefs.GetInt("GemMineCollectedGems");
            new GameObject("Gems").AddComponent<AddGemsCheat>().OnClick();
            new GameObject("Gems").AddComponent<AddGemsCheat>().OnClick();
            Assert.Equal(gems + 20, SecurePlayerPrefs.GetInt("GemMineCollectedGems"));
        }
    }
}
