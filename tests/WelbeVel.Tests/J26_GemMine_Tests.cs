/*
 * Tests the gem mine page of the hub and the run timer behind it. MakeMine builds the page as its
 * scene holds it, on a building whose only level carries a GemMineTab with the gem count and run
 * length. The collect test saves a run with generated gems, waits until the collect button opens,
 * clicks it and checks that only the gems already reached are paid, that the paid amount is saved
 * and that the run ends. TimeInfo is also checked on its own, for the fraction of a run elapsed
 * and for a run already over. The constructor clears the three keys these tests save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.GemMine;
using WelbeVel.Hub;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    public class J26_GemMine_Tests : GameTest
    {
        public J26_GemMine_Tests()
        {
            // The saved values are cached in memory across tests: start this job's keys empty.
            SecurePlayerPrefs.DeleteKey("GemMineSaveData");
            SecurePlayerPrefs.DeleteKey("GemMineCollectedGems");
            SecurePlayerPrefs.DeleteKey("TestBuilding");
        }

        /// <summary>
        /// SetParent with false keeps the new rect's local layout rather than its world position.
        /// </summary>
        private static RectTransform Rect(string name, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        /// <summary>
        /// A gem prefab carries its value and an image for the page to show.
        /// </summary>
        private static GemItemUI GemPrefab(int value)
        {
            var go = new GameObject("Gem" + value, typeof(RectTransform));
            var gem = go.AddComponent<GemItemUI>();
            gem.Value = value;
            gem.GemImage = go.AddComponent<Image>();
            return gem;
        }

        /// <summary>The mine page of the hub as its scene holds it, on a building whose level has the gem mine tab.</summary>
        private static GemMineUI MakeMine(int gemAmount, long maxHours, out UIButton collect)
        {
            // The page reads the gem count and run length from this tab on the building's level,
            // not from its own fields.
            var tab = ScriptableObject.CreateInstance<GemMineTab>();
            tab.GemAmount = gemAmount;
            tab.MaxHours = maxHours;
            var level = ScriptableObject.CreateInstance<ShopUpgrade>();
            level.MenuTabs = new List<MenuTab> { tab };
            var building = ScriptableObject.CreateInstance<TestBuilding>();
            building.ShopUpgrades = new[] { level };

            // Inactive until every reference is set, so the page's start-up code sees a complete
            // setup.
            var go = new GameObject("GemMine", typeof(RectTransform));
            go.SetActive(false);
            var mine = go.AddComponent<GemMineUI>();
            mine.ProductIDs = new string[0];
            // Prefab index 0 is worth 1 and index 1 is worth 3; Value below relies on this order.
            mine.GemsPrefabs = new[] { GemPrefab(1), GemPrefab(3) };
            mine.Cart = Rect("Cart", go.transform);
            mine.StartPoint = Rect("Start", go.transform);
            mine.EndPoint = Rect("End", go.transform);
            mine.CartGems = new[] { Rect("CartGem", mine.Cart) };
            mine.GemImageSpawn = Rect("GemSpawn", go.transform);
            collect = new GameObject("Collect", typeof(RectTransform)).AddComponent<UIButton>();
            collect.onClick = new UnityEvent();
            mine.CollectGemsButton = collect;
            mine.MenuData = building;
            go.SetActive(true);
            return mine;
        }

        /// <summary>
        /// Sums the first count gems of a run, reading index 0 as the 1 gem and any other index as
        /// the 3 gem. For example, gems {0, 1, 1, 0} with count 2 give 1 + 3 = 4.
        /// </summary>
        private static int Value(int[] gems, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
                sum += gems[i] == 0 ? 1 : 3;
            return sum;
        }

        [Theory]
        [InlineData(0, 4, 24)]   // the run is over: every gem is in the cart
        [InlineData(12, 2, 24)]  // half of 24 h left: half of the gems
        [InlineData(6, 2, 12)]   // half of a 12 h run (the building's tab, not the page's 24 h) left
        public void CollectGems_PaysTheGemsReachedAndEndsTheRun(int hoursLeft, int gemsPaid, long maxHours)
        {
            // Time is the run's end as UTC ticks: hoursLeft hours from now, one second earlier.
            // With 12 of 24 hours left, half the run has elapsed, so 2 of the 4 gems are due.
            var run = new GemMineSaveData { Active = true, Time = ProtectedTime.GetUTCTime().AddHours(hoursLeft).AddSeconds(-1).Ticks };
            // The gem indices this fills in run.Gems are the ones Value sums below.
            run.GenerateGems(2, 4, true);
            GemMineSaveData.Save(run);
            int gemsBefore = RewardsWorld.Gems;

            // Four gems, matching the run; maxHours varies by case, so the same hours left can
            // mean a different fraction of the run.
            MakeMine(4, maxHours, out UIButton collect);
            // The button opens once the cart has slid to the gems already mined.
            Assert.True(FrameLoop.RunUntil(() => collect.Interactable, 400));
            // A click without pointer data.
            collect.OnPointerClick(null);

            int paid = Value(run.Gems, gemsPaid);
            Assert.Equal(gemsBefore + paid, RewardsWorld.Gems);
            // The amount paid is also stored under its own key.
            Assert.Equal(paid, SecurePlayerPrefs.GetInt("GemMineCollectedGems", 0));
            // Without the subscription the mine does not start again.
            Assert.False(GemMineSaveData.Load().Active);
        }

        [Fact]
        public void TimeInfo_MeasuresTheRunFromItsEndAndStopsAtZero()
        {
            DateTime now = ProtectedTime.GetUTCTime();
            // Ends 6 hours from now in a 24 hour run: 6/24 = 0.25 is left, so the inverted
            // fraction is 0.75.
            var info = new TimeInfo(now.AddHours(6).Ticks, 24);
            info.UpdateTime();
            Assert.InRange(info.NormalizedTimeInvert, 0.749, 0.751);
            Assert.InRange(info.TimeSpan.TotalHours, 5.99, 6.0);

            // 180 cheat minutes take 3 more hours off: 3/24 = 0.125 is left, giving 0.875.
            info.CheatMinutes = 3 * 60;
            info.UpdateTime();
            Assert.InRange(info.NormalizedTimeInvert, 0.874, 0.876);

            // An end 2 hours in the past leaves 0 remaining and an inverted fraction held at 1.0.
            var over = new TimeInfo(now.AddHours(-2).Ticks, 24);
            over.UpdateTime();
            Assert.Equal(0, over.RemainingTime);
            Assert.Equal(1.0, over.NormalizedTimeInvert);
        }
    }
}
