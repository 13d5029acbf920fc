/*
 * Checks SocialManager sign-in and sign-out, along with the PromptGoogleLogin preference that
 * sign-out clears and a manual sign-in sets again. It checks how RateScreen's NotNow and Rate
 * update the AskToRate and NoRate prefs. Store links are captured as "OpenURL: " lines written to
 * the console, so the test swaps Console.Out around the clicks. The last test checks that the
 * Facebook auth button pays its reward once, even from a second, newly built button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.MoreGames;
using WelbeVel.SocialPlatforms;
using WelbeVel.SocialPlatforms.UI;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>J04 Sign-in: Play Games sign-in and sign-out with the remembered prompt preference; the rating prompt.</summary>
    public class J04_SignIn_Tests : GameTest
    {
        [Fact]
        public void SignOut_StopsAutomaticSignIn_UntilThePlayerSignsInByHand()
        {
            // As the first scene sets the platform up.
            PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
            // Activate follows InitializeInstance so that SocialManager signs in against the
            // configured Play Games platform.
            PlayGamesPlatform.Activate();
            bool? result = null;
            // The callback's result is read only after one frame step; result starts as null, so
            // an unfired callback fails Assert.True.
            SocialManager.SignIn(false, ok => result = ok);
            FrameLoop.Step();
            Assert.True(result);
            Assert.True(SocialManager.Authenticated);

            SocialManager.SignOut();
            Assert.False(SocialManager.Authenticated);
            // The default of 1 in GetInt means this assert passes only if sign-out actually wrote
            // 0.
            Assert.Equal(0, PlayerPrefs.GetInt("PromptGoogleLogin", 1));

            result = null;
            // The call with true is the automatic path the test name refers to; with the
            // preference at 0 it reports false and stays signed out.
            SocialManager.SignIn(true, ok => result = ok);
            FrameLoop.Step();
            Assert.False(result);
            Assert.False(SocialManager.Authenticated);

            // Signing in with false succeeds again and writes the preference back to 1; the
            // default of 0 proves the write happened.
            SocialManager.SignIn(false, ok => result = ok);
            FrameLoop.Step();
            Assert.True(result);
            Assert.True(SocialManager.Authenticated);
            Assert.Equal(1, PlayerPrefs.GetInt("PromptGoogleLogin", 0));
            // Signing out at the end leaves SocialManager unauthenticated once the test finishes.
            SocialManager.SignOut();
        }

        [Fact]
        public void RateScreen_NotNowPushesTheAskCountFurtherBackEachTime_AndRateStopsAsking()
        {
            var menus = new GameObject("MenuManager");
            // The object stays inactive until its fields are set, so the MenuManager's Awake and
            // OnEnable run with an empty menu list and the startup menu ignored.
            menus.SetActive(false);
            var menuManager = menus.AddComponent<MenuManager>();
            menuManager.Menus = new List<MenuInfo>();
            menuManager.IgnoreStartupMenu = true;
            menus.SetActive(true);

            var go = new GameObject("RateScreen");
            go.SetActive(false);
            var rate = go.AddComponent<RateScreen>();
            rate.RateScreenName = "RateMe";
            rate.RateButton = new GameObject("RateButton");
            go.SetActive(true);

            // Each NotNow lowers AskToRate by 3 (0 to -3 to -6), and NoRate stays 0 until Rate
            // sets it to 1.
            rate.NotNow();
            Assert.Equal(-3, PlayerPrefs.GetInt("AskToRate", 0));
            rate.NotNow();
            Assert.Equal(-6, PlayerPrefs.GetInt("AskToRate", 0));
            Assert.Equal(0, PlayerPrefs.GetInt("NoRate", 0));

            rate.Rate();
            Assert.Equal(1, PlayerPrefs.GetInt("NoRate", 0));
        }

        [Fact]
        public void RateOpensTheGamesStorePage_AndMoreGamesThePublishersList()
        {
            // Both links are registered for Android: the rate URL is built from GameID and the
            // more-games search from PublisherID.
            SocialInfo info = SocialManager.Instance.socialInfo;
            info.RateMe.Add(new SocialLinkID { Platform = RuntimePlatform.Android, GameID = "com.example.ships" });
            info.MoreGames.Add(new SocialLinkID { Platform = RuntimePlatform.Android, PublisherID = "Example Studio" });
            var go = new GameObject("Rate");
            go.SetActive(false);
            go.AddComponent<UIButton>();
            var rate = go.AddComponent<SocialButton>();
            rate.socialType = SocialButton.SocalType.RateMe;
            go.SetActive(true);

            // OpenURL appears here as a console line, so the output is captured; the finally block
            // restores Console.Out even if a click throws.
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                rate.OnPointerClick(null);
                MoreGamesManager.Instance.Show();
            }
            finally
            {
                Console.SetOut(console);
            }

            // Only lines starting with "OpenURL: " are kept, in the order written: the rate click
            // first, then MoreGamesManager.Show.
            string[] opened = Array.FindAll(log.ToString().Split(Environment.NewLine), line => line.StartsWith("OpenURL: "));
            Assert.Equal(new[] { "OpenURL: https://play.google.com/store/apps/details?id=com.example.ships",
                "OpenURL: market://search?q=pub:Example Studio" }, opened);
        }

        [Fact]
        public void FacebookAuthButton_PaysOnce_AlsoAsTheNewButtonOfAReloadedScene()
        {
            // The balance is read first because the saved gold can outlive other tests.
            int gold = Account.Instance.HardCurrencyProperty.Property;
            // Every call builds a fresh, separately activated button, as a reloaded scene would.
            SocialButton Button()
            {
                var go = new GameObject("FacebookAuth");
                go.SetActive(false);
                go.AddComponent<UIButton>();
                SocialButton button = go.AddComponent<SocialButton>();
                button.socialType = SocialButton.SocalType.FacebookAuth;
                go.SetActive(true);
                return button;
            }

            Button().OnPointerClick(null);
            Assert.Equal(gold + 2000, Account.Instance.HardCurrencyProperty.Property);
            // The second button is a new object, yet gold stays at +2000, so the paid state is not
            // held by the button instance.
            Button().OnPointerClick(null);
            Assert.Equal(gold + 2000, Account.Instance.HardCurrencyProperty.Property);
        }
    }
}
