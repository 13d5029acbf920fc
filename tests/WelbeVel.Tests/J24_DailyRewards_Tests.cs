/*
 * Tests daily rewards through DailyRewardsUI and the DailyRewardsData save. Track builds a normal
 * track from the given rewards plus a one-item premium track, and MakeUI wraps it in a closed
 * window. CheckRewardsState unlocks days by the protected clock, and CollectReward pays a day
 * once. A finished batch starts a new one from the next day. ProtectedTime.CheatTime moves the
 * clock, and it is reset after each test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.DailyReward;
using WelbeVel.TimeTools;
using Xunit;

namespace WelbeVel.Tests
{
    public class J24_DailyRewards_Tests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this key is cleared before each one.
        /// </summary>
        public J24_DailyRewards_Tests()
        {
            // The saved values are cached in memory across tests: start this job's keys empty.
            SecurePlayerPrefs.DeleteKey("DailyRewardsSaveData");
        }

        public override void Dispose()
        {
            // Resets the clock shift so later tests do not start a day ahead.
            ProtectedTime.Instance.CheatTime = 0;
            base.Dispose();
        }

        private static MoneyReward Gold(int min, int max)
        {
            var reward = ScriptableObject.CreateInstance<MoneyReward>();
            reward.RewardType = RewardType.SecondTimeToMax;
            reward.AmountMinMax = new WelbeVel.Tools.MinMaxInt { Min = min, Max = max };
            return reward;
        }

        private static DailyRewardsUI MakeUI(DailyRewardsData data)
        {
            // The window as the hub holds it, closed: the track is checked and its items claimed through it.
            var go = new GameObject("DailyRewards");
            // Kept inactive, so the window's start-up code does not run. The tests call its
            // methods directly.
            go.SetActive(false);
            var ui = go.AddComponent<DailyRewardsUI>();
            ui.DailyRewardsData = data;
            ui.ProductIDs = new string[0];
            return ui;
        }

        private static DailyRewardsData Track(int maxDays, params RewardBase[] normal)
        {
            var data = ScriptableObject.CreateInstance<DailyRewardsData>();
            data.NormalRewards = new List<RewardBase>(normal);
            data.NormalMaxDays = maxDays;
            // The premium track holds a single reward paying 7 to 70.
            data.PremiumRewards = new List<RewardBase> { Gold(7, 70) };
            data.PremiumMaxDays = maxDays;
            return data;
        }

        [Fact]
        public void CollectReward_PaysTheUnlockedDayOnceAndMarksItCollected()
        {
            var ui = MakeUI(Track(6, Gold(100, 200)));
            int goldBefore = RewardsWorld.Gold;

            Assert.True(ui.CheckRewardsState());
            var day1 = ui.DailyRewardsData.Load().NormalReward.GenerateRewards[0];
            Assert.Equal(RewardState.UnLocked, day1.State);
            var item = new DailyRewardScrollItemData { Day = 1, Reward = ui.DailyRewardsData.NormalRewards[0], SaveData = day1, DailyRewardsUI = ui };

            // The first claim is accepted. A second claim while that collection is still running
            // is refused.
            Assert.True(ui.CollectReward(item, Vector3.zero));
            Assert.False(ui.CollectReward(item, Vector3.zero));
            // Collection completes over frames, so the test steps for up to 200 frames until the
            // day is marked Collected.
            FrameLoop.RunUntil(() => item.SaveData.State == RewardState.Collected, 200);

            Assert.Equal(RewardState.Collected, item.SaveData.State);
            // The first batch pays the range minimum: 100 of 100 to 200.
            Assert.Equal(goldBefore + 100, RewardsWorld.Gold);
            // A collected day can't be claimed again.
            Assert.False(ui.CollectReward(item, Vector3.zero));
        }

        [Fact]
        public void Tracks_UnlockOneDayPerDayAndUnpaidPremiumOnlyItsFirst()
        {
            // Three normal rewards with 2 max days.
            var ui = MakeUI(Track(2, Gold(10, 20), Gold(10, 20), Gold(10, 20)));

            Assert.True(ui.CheckRewardsState(false));
            Assert.True(ui.CheckRewardsState(true));
            // A repeated check on the same day leaves only day 1 unlocked.
            ui.CheckRewardsState(false);
            var saved = ui.DailyRewardsData.Load();
            Assert.Equal(new[] { RewardState.UnLocked, RewardState.Locked, RewardState.Locked }, saved.NormalReward.GenerateRewards.ConvertAll(x => x.State));

            // Moves the protected clock forward by just over a day.
            ProtectedTime.Instance.CheatTime = 24 * 60 + 1;
            ui.CheckRewardsState(false);
            ui.CheckRewardsState(true);

            saved = ui.DailyRewardsData.Load();
            Assert.Equal(new[] { RewardState.UnLocked, RewardState.UnLocked, RewardState.Locked }, saved.NormalReward.GenerateRewards.ConvertAll(x => x.State));
            // Without payment, the premium track still unlocks only its first day.
            Assert.Equal(new[] { RewardState.UnLocked, RewardState.Locked, RewardState.Locked }, saved.PremiumReward.GenerateRewards.ConvertAll(x => x.State));
        }

        [Fact]
        public void FinishedBatch_StartsANewOneFromTheNextDay()
        {
            var ui = MakeUI(Track(1, Gold(10, 20), Gold(30, 40), Gold(50, 60)));
            ui.CheckRewardsState(false);
            var track = ui.DailyRewardsData.Load();
            foreach (var reward in track.NormalReward.GenerateRewards)
                reward.State = RewardState.Collected;
            // A fresh window reads the finished batch from the save.
            ui.DailyRewardsData.Save(track);
            // A new window over the same data, so the state comes only from the saved finished
            // batch.
            ui = MakeUI(ui.DailyRewardsData);
            ProtectedTime.Instance.CheatTime = 24 * 60 + 1;

            Assert.True(ui.CheckRewardsState(false));

            var next = ui.DailyRewardsData.Load().NormalReward;
            Assert.Equal(2, next.Day);
            Assert.True(next.MaxReward);
            Assert.Equal(2, next.GenerateRewards.Count);
            Assert.Equal(RewardState.UnLocked, next.GenerateRewards[0].State);
            // Day 2 onward of the list, at the max amount now: 50..60 then wraps to 10..20.
            Assert.Equal(new[] { 60, 20 }, next.GenerateRewards.ConvertAll(x => x.ItemAmount));
        }
    }
}
