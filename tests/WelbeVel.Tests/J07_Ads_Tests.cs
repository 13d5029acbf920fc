/*
 * Drives the rewarded-video and ad rules through a HeyzapHandler and a FreeMoneyButton built in
 * code. A click pays after the video plays, and with nothing preloaded it pays nothing and loads a
 * video instead. NoAds is checked against saved play time and MadePurchase. The last test runs the
 * game's start and counts interstitials shown on menu loads after the cooldown.
 */
using UnityEngine;
using WelbeVel.Ads;
using WelbeVel.SocialPlatforms;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    public class J07_Ads_Tests : GameTest
    {
        /// <summary>
        /// The object stays inactive while the private preload flag is set by reflection, so Awake
        /// and Start read the chosen value.
        /// </summary>
        private static HeyzapHandler AdsHandler(bool preloadVideo)
        {
            var go = new GameObject("Ads");
            go.SetActive(false);
            var handler = go.AddComponent<HeyzapHandler>();
            // The field is declared on AAdsHandler, so it is looked up on that type rather than on
            // HeyzapHandler.
            typeof(AAdsHandler).GetField("shouldPreloadRewardedVideo",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(handler, preloadVideo); // a serialized inspector field; no other way to set it
            go.SetActive(true);
            return handler;
        }

        private static UIButton FreeGoldButton(int amount)
        {
            // FreeMoneyButton is created after a MenuManager exists in the scene.
            new GameObject("Menus").AddComponent<MenuManager>(); // the scene's menu manager
            var go = new GameObject("FreeGold");
            go.SetActive(false);
            var button = go.AddComponent<UIButton>();
            button.onClick = new UnityEngine.Events.UnityEvent(); // serialized in the scene
            var free = go.AddComponent<FreeMoneyButton>();
            free.currencyType = CurrencyType.HardCurrency;
            free.Amount = amount;
            go.SetActive(true);
            return button;
        }

        [Fact]
        public void FreeGoldButton_PaysAfterTheRewardedVideo_AmountPlusFivePerLevel()
        {
            // With preloading on, the frame step after this lets Start load a rewarded video
            // before the click.
            AdsHandler(true);
            var button = FreeGoldButton(25);
            FrameLoop.Step(); // Start preloads the rewarded video
            Account.Instance.Level = 4;
            int goldBefore = Account.Instance.HardCurrencyProperty.Property;

            // Trace: 25 base gold plus 5 per level at level 4 gives 25 + 20 = 45.
            button.onClick.Invoke();
            // WachtingAd is true from the click until the video's end is handled on the next step.
            Assert.True(WelbeVel.Ads.VideoAdHandler.WachtingAd);
            FrameLoop.Step(); // the video has played to its end

            Assert.Equal(goldBefore + 45, Account.Instance.HardCurrencyProperty.Property);
            Assert.False(WelbeVel.Ads.VideoAdHandler.WachtingAd);
            // The watched video is used up, so none is available afterwards.
            Assert.False(AAdsHandler.Instance.IsRewardedVideoAvailable());
        }

        [Fact]
        public void FreeGoldButton_WithNoVideoLoaded_PaysNothingAndLoadsOne()
        {
            AdsHandler(false);
            var button = FreeGoldButton(25);
            FrameLoop.Step();
            int goldBefore = Account.Instance.HardCurrencyProperty.Property;

            // Without a preloaded video, the click pays nothing and starts a load, which the next
            // assert sees as available.
            button.onClick.Invoke();

            Assert.Equal(goldBefore, Account.Instance.HardCurrencyProperty.Property);
            Assert.True(AAdsHandler.Instance.IsRewardedVideoAvailable());
        }

        /// <summary>
        /// 36000 s is exactly ten hours and still means no ads; one second more allows ads unless a
        /// purchase was made.
        /// </summary>
        [Theory]
        [InlineData(36000L, false, true)]
        [InlineData(36001L, false, false)]
        [InlineData(36001L, true, true)]
        public void NoAds_UntilTenHoursOfPlayAndNeverAfterAPurchase(long gameTime, bool purchased, bool noAds)
        {
            // Saved stats outlive a test: brought to the given total, under the key PlayerStatsUpdater counts play time in.
            PlayerStatsManager.Instance.IncrementStat("game_time_new", gameTime - PlayerStatsManager.Instance.GetStat("game_time_new"));
            // MadePurchase is set after the play time because it is the other condition that turns
            // ads off.
            Account.Instance.MadePurchase = purchased;

            Assert.Equal(noAds, Account.Instance.NoAds);
        }

        [Fact]
        public void RateButton_OpensTheStorePageOfTheGamesBundleId()
        {
            // Only a MenuManager is created before the RateScreen; the URL's id comes from the
            // game's bundle id, not from SocialInfo.
            new GameObject("Menus").AddComponent<MenuManager>();
            var rateScreen = new GameObject("RateScreen").AddComponent<RateScreen>();
            var log = new System.IO.StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(log);
            try
            {
                rateScreen.Rate();
            }
            finally
            {
                System.Console.SetOut(console);
            }

            // The captured console text is searched as a whole, since Rate may write other lines
            // too.
            Assert.Contains("OpenURL: market://details?id=com.example.shipsofbattleageofpirates", log.ToString());
        }

        [Fact]
        public void InTheStartsGame_ALoadAfterTheAdCooldownShowsTheInterstitial_AndNoneAfterAPurchase()
        {
            Assert.Equal("1", Program.Boot(900));
            Assert.Equal("Hub", Program.Initialize(900)); // the start's scenes, the default remote config
            FrameLoop.Run(10); // the load into the Hub ends
            int shown = 0;
            AAdsHandler.Instance.OnInterstitialAdShow += tag => shown++;
            // The play time is raised past ten hours so that interstitials are allowed.
            PlayerStatsManager.Instance.IncrementStat("game_time_new", 36001 - PlayerStatsManager.Instance.GetStat("game_time_new"));
            Account.Instance.MadePurchase = false; // NoAds is worked out again, from the play time now

            for (int load = 1; load <= 3; load++)
            {
                FrameLoop.Step(121f); // past the 120 s cooldown
                if (load == 3) Account.Instance.MadePurchase = true;
                LoadInScenes.Instance.LoadMenu();
                FrameLoop.Run(10);
                // Trace: loads 1 and 2 each show one interstitial; load 3 comes after a purchase,
                // so the count stays at 2.
                Assert.Equal(load == 3 ? 2 : load, shown);
            }
        }
    }
}
