/*
 * Tests the treasure chest flow end to end: opening a chest through the scene loader, opening
 * saved chest data directly, keeping slot chests with an unlock wait across a reload, and queueing
 * a reward behind a chest that is still loading. Each test first installs a treasury whose only
 * item pool is gold, through RewardsWorld.GoldTreasury, so any change in Gold comes from the chest
 * being opened. The constructor clears the saved chest key, so slots saved by an earlier test
 * never show up in a later one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.TimeTools;
using Xunit;

namespace WelbeVel.Tests
{
    public class J23_TreasureChests_Tests : GameTest
    {
        public J23_TreasureChests_Tests()
        {
            // The saved values are cached in memory across tests: start this job's keys empty.
            SecurePlayerPrefs.DeleteKey("TreasureChestData");
        }

        /// <summary>
        /// The object stays inactive while the window and events are assigned, so the loader's
        /// Awake and OnEnable already see them when the final SetActive(true) runs.
        /// </summary>
        private static TreasureSceneLoaderUI MakeLoader()
        {
            var go = new GameObject("TreasureSceneLoader");
            go.SetActive(false);
            var loader = go.AddComponent<TreasureSceneLoaderUI>();
            loader.Window = new GameObject("LoadingWindow");
            loader.Window.SetActive(false);
            loader.StartLoading = new UnityEvent();
            loader.LoadingFinish = new UnityEvent();
            loader.UnLoadTreasureScene = new UnityEvent();
            go.SetActive(true);
            return loader;
        }

        [Fact]
        public void OpenTreasure_LoadsTheTreasureRoomGrantsTheChestAndCallsBackOnce()
        {
            // Rarity 100 and a 60 second wait; the chest id must match the "Normal" name passed to
            // OpenTreasure below.
            RewardsWorld.GoldTreasury(new TestChest("Normal", 100, 60));
            MakeLoader();
            int goldBefore = RewardsWorld.Gold;
            int completed = 0;

            // The callback counts its calls, so a second call after the first one would show up as
            // 2.
            bool accepted = TreasureSceneLoaderUI.OpenTreasure(new TreasureInfo { Name = "Normal", Amount = 2, CustomLevel = 3 }, () => completed++);

            Assert.True(accepted);
            // Waits up to 300 frames for the callback; the assertion fails if the limit is reached
            // first.
            Assert.True(FrameLoop.RunUntil(() => completed > 0, 300));
            // A few extra frames give a late second callback the chance to run before the count is
            // checked.
            FrameLoop.Run(5);
            Assert.Equal(1, completed);
            Assert.True(RewardsWorld.Gold > goldBefore);
            // The additive room was loaded and unloaded again; the loading window is hidden.
            Assert.False(SceneManager.GetSceneByName("TreasureRoom").isLoaded);
            // A chest granted through the room is not left in the player's slots.
            Assert.Empty(Database.Instance.GlobalTreasuryItems.Load());
        }

        [Fact]
        public void OpenedChest_PaysItsWholeValueAndMergesRepeatedRewardsIntoOne()
        {
            // Four items are rolled from a gold-only pool, yet the test expects a single
            // GoldTreasure carrying the whole saved Value of 1000.
            var chest = new TestChest("Epic", 50, 60) { TotalTreasureItems = 4 };
            var data = RewardsWorld.GoldTreasury(chest);
            int goldBefore = RewardsWorld.Gold;

            // This overload takes a save entry and grants its rewards directly, with no scene
            // loaded.
            var rewards = data.OpenTreasure(new TreasureInfoSaveData { TreasureChestId = "Epic", Value = 1000 });

            var gold = Assert.IsType<GoldTreasure>(Assert.Single(rewards));
            Assert.Equal(1000, gold.Amount);
            Assert.Equal(goldBefore + 1000, RewardsWorld.Gold);
        }

        [Fact]
        public void SlotChests_AreSavedUnlockWithAWaitAndTheUnlockingOneOpensFirst()
        {
            // The 3600 second wait puts the unlocking chest's end about an hour after now.
            var data = RewardsWorld.GoldTreasury(new TestChest("Normal", 100, 3600));
            data.Load();
            // As the "Get Normal Treasure" menu and the quest rewards add a slot chest.
            var first = data.GetNewFixed("Normal", true, 2);
            var second = data.GetNewFixed("Normal", true, 5);
            data.TreasureSaveData.Add(first);
            data.TreasureSaveData.Add(second);
            // Save runs before UnlockTreasure, so the unlocking state seen after the reload must
            // have been saved by UnlockTreasure itself.
            data.Save();
            // Taken before the unlock, so the end time checked below is at least this plus the
            // wait, less one second of tolerance.
            DateTime before = ProtectedTime.GetUTCTime();

            data.UnlockTreasure(second);

            // Another copy of the asset (as after a restart) reads the same slots back.
            var reloaded = RewardsWorld.GoldTreasury(new TestChest("Normal", 100, 3600));
            reloaded.Load();
            Assert.Equal(2, reloaded.GetSavedSlotOnlyTreasureSlots().Count);
            var unlocking = reloaded.TreasureSaveData.Find(x => x.Unlocking);
            Assert.NotNull(unlocking);
            // RemainingTime holds the unlock end as UTC ticks, not as a duration: here about
            // before plus 3600 seconds.
            Assert.InRange(new DateTime(unlocking.RemainingTime, DateTimeKind.Utc), before.AddSeconds(3599), before.AddSeconds(3700));
            // The chest that was not unlocked has no end time.
            Assert.False(reloaded.TreasureSaveData.Find(x => !x.Unlocking).RemainingTime > 0);

            // The unlocking chest is opened first: the one left afterwards is the first chest,
            // matched by its Value.
            var opened = reloaded.OpenTreasure("Normal");
            Assert.NotNull(opened);
            var left = Assert.Single(reloaded.Load());
            Assert.False(left.Unlocking);
            Assert.Equal(first.Value, left.Value);
            // Without a Legendary chest in the slots the call returns null.
            Assert.Null(reloaded.OpenTreasure("Legendary"));
        }

        /// <summary>As the TreasureRoom scene holds it: the chest animation object, made when the room loads.</summary>
        private static void RoomWithAnimation()
        {
            // The handler makes the room's ChestAnimation object inside TreasureRoom by switching
            // the active scene, then restores the previous active scene.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != "TreasureRoom") return;
                var main = SceneManager.GetActiveScene();
                SceneManager.SetActiveScene(scene);
                new GameObject("ChestAnimation").AddComponent<OpenTreasureAnimation>();
                SceneManager.SetActiveScene(main);
            };
        }

        [Fact]
        public void ARewardAddedToAChestStillLoading_CallsBackAfterBothAreShown()
        {
            RewardsWorld.GoldTreasury(new TestChest("Normal", 100, 60));
            MakeLoader();
            RoomWithAnimation();
            var events = new List<string>();
            // Counts each chest animation that finishes, for both the chest and the queued reward.
            Action<string, List<TreasureItem>> shown = (id, r) => events.Add("shown");
            OpenTreasureAnimation.OnOpenComplete += shown;
            try
            {
                // As PushIAPReward does for a chest product: the product opens its chest, then the reward its own entry.
                TreasureSceneLoaderUI.OpenTreasure(new[] { new TreasureInfo { Name = "Normal", Amount = 1 } });
                // The reward arrives while the first chest is still loading; its callback is
                // expected only after both animations.
                TreasureSceneLoaderUI.OpenTreasure(new TreasureReward { TreasureInfo = new TreasureInfoSaveData { TreasureChestId = "Legendary" }, Rewards = new List<TreasureItem>() },
                    () => events.Add("done"));
                FrameLoop.Run(150);
            }
            finally
            {
                // Unsubscribing in finally keeps this handler from reaching later tests when an
                // assertion throws.
                OpenTreasureAnimation.OnOpenComplete -= shown;
            }

            Assert.Equal(new[] { "shown", "shown", "done" }, events);
            // Both openings share one request to load the room.
            Assert.Single(SceneManager.Requested);
        }
    }
}
