/*
 * Drives the achievement system through an AchievementManager built from hand-made kill
 * achievements. Achievement fills in the private id and tier list by reflection. Manager assigns
 * the regular, daily and random-reward arrays while its object is inactive, then activates it.
 * NewId gives each test a fresh id, because achievements are looked up through static methods. The
 * tests cover counting kills only on the battle map, carrying surplus progress over when a tier is
 * claimed, and choosing and renewing daily achievements.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.Achievements;
using WelbeVel.Quests;
using Xunit;

namespace WelbeVel.Tests
{
    public class J32_Achievements_Tests : GameTest
    {
        // AchievementData keeps its id and tiers in private serialized fields that only the asset fills in; setting them
        // by reflection stands for the asset load.
        private static AchievementData Achievement(string id, bool canBeRandomized, params int[] killTiers)
        {
            var data = ScriptableObject.CreateInstance<AchievementData>();
            // One KillAchievementData per tier, in order. Each entry of killTiers becomes that
            // tier's MaxKills.
            var tiers = new AchievementConditionData[killTiers.Length];
            for (int i = 0; i < killTiers.Length; i++)
            {
                var tier = ScriptableObject.CreateInstance<KillAchievementData>();
                tier.MaxKills = killTiers[i];
                // An empty reward array lets a claim finish without granting anything.
                tier.Rewards = new QuestReward[0];
                tiers[i] = tier;
            }
            typeof(AchievementData).GetField("_achievementId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, id);
            typeof(AchievementData).GetField("_achievementConditionData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, tiers);
            // canBeRandomized decides whether a daily achievement is drawn at random or always
            // included; the daily test below depends on it.
            data.CanBeRandomized = canBeRandomized;
            return data;
        }

        private static AchievementManager Manager(AchievementData[] achievements, AchievementData[] daily)
        {
            var go = new GameObject("AchievementManager");
            // The fields are set while the object is inactive, so the manager's startup code sees
            // them when it is activated.
            go.SetActive(false);
            var manager = go.AddComponent<AchievementManager>();
            manager.AchievementsData = achievements;
            manager.DailyAchievementData = daily;
            // One gem reward goes into RandomReward.
            manager.RandomReward = new QuestReward[] { ScriptableObject.CreateInstance<GemReward>() };
            go.SetActive(true);
            return manager;
        }

        private static string NewId()
        {
            return "kills-" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void KillsInBattleCompleteTheAchievementOnceAndTheProgressIsSaved()
        {
            string id = NewId();
            var manager = Manager(new[] { Achievement(id, true, 3, 10) }, new AchievementData[0]);
            var completed = new List<AchievementCondition>();
            Action<AchievementCondition> onComplete = c => completed.Add(c);
            AchievementManager.OnAchievementComplete += onComplete;
            try
            {
                // Kills outside the battle map do not count.
                EventManager.EnemyKilled(null);
                // Before the Essentials scene is loaded, a kill leaves the count at 0.
                Assert.Equal(0, AchievementManager.GetAchievementCondition(id).CurrentAmount);

                SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Single);
                // Allows up to 10 frames for the scene switch before kills are sent.
                Assert.True(FrameLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Essentials", 10));
                // Four kills go past the first tier's target of 3. The tier becomes claimable, and
                // completion is raised once rather than again for the kill beyond 3.
                for (int i = 0; i < 4; i++)
                    EventManager.EnemyKilled(null);

                var condition = AchievementManager.GetAchievementCondition(id);
                Assert.Equal(4, condition.CurrentAmount);
                Assert.True(condition.CanClaim());
                Assert.Single(completed);

                // forceLoad reads the saved progress again. Getting 4 back shows the count was
                // saved.
                manager.Load(forceLoad: true);
                Assert.Equal(4, AchievementManager.GetAchievementCondition(id).CurrentAmount);
            }
            finally
            {
                AchievementManager.OnAchievementComplete -= onComplete;
                // Leaving the battle map unhooks the conditions from the game's static kill event.
                SceneManager.LoadSceneAsync("Hub", LoadSceneMode.Single);
                FrameLoop.Step();
            }
        }

        [Fact]
        public void ClaimingATierCarriesTheSurplusAndTheLastTierCompletesTheAchievement()
        {
            string id = NewId();
            Manager(new[] { Achievement(id, true, 10, 5) }, new AchievementData[0]);
            var condition = AchievementManager.GetAchievementCondition(id);
            // A count of 12 against a first tier of 10 leaves a surplus of 2.
            condition.CurrentAmount = 12;

            var claimed = new List<AchievementCondition>();
            condition.OnClaim += c => claimed.Add(c);
            // The claim finishes over later frames, so the test waits up to 300 frames for
            // OnClaim.
            condition.Claim(Vector3.zero);
            Assert.True(FrameLoop.RunUntil(() => claimed.Count > 0, 300));

            var next = AchievementManager.GetAchievementCondition(id);
            // The claim replaces the condition with a new object for the next tier: star 1, target
            // 5 and progress 12 − 10 = 2, which is not yet complete.
            Assert.NotSame(condition, next);
            Assert.Same(next, Assert.Single(claimed));
            Assert.Equal(1, next.CurrentStar);
            Assert.Equal(2, next.CurrentAmount);
            Assert.Equal(5, next.MaxAmount);
            Assert.False(next.IsComplete());

            // Progress reaches the last tier's target of 5. Claiming it keeps the same condition
            // object, marks it complete and disables it.
            next.CurrentAmount = 5;
            bool done = false;
            next.Claim(Vector3.zero, () => done = true);
            Assert.True(FrameLoop.RunUntil(() => done, 300));
            var last = AchievementManager.GetAchievementCondition(id);
            Assert.Same(next, last);
            Assert.True(last.IsComplete());
            Assert.False(last.Enabled);
        }

        [Fact]
        public void DailyAchievementsTakeOneOfEachKindPlusEveryFixedOneAndRenewWhenExpired()
        {
            // Two randomizable dailies with targets 3 and 5, and one fixed daily with target 7.
            var daily = new[] { Achievement(NewId(), true, 3), Achievement(NewId(), true, 5), Achievement(NewId(), false, 7) };
            var manager = Manager(new AchievementData[0], daily);

            var generated = AchievementManager.GetDailyAchievementsCondition();
            // Two conditions are expected: one drawn from the randomizable pair plus the fixed
            // one. Each ends about 12 hours from now, give or take 0.1 h.
            Assert.Equal(2, generated.Length);
            Assert.Contains(generated, c => c.AchievementId == daily[2].AchievementId);
            Assert.All(generated, c => Assert.InRange(c.DailyEndTime, DateTime.UtcNow.AddHours(11.9).Ticks, DateTime.UtcNow.AddHours(12.1).Ticks));

            // An expired set is replaced on the next frame.
            generated[0].DailyEndTime = DateTime.UtcNow.AddMinutes(-1).Ticks;
            // The first end time was moved a minute into the past. One frame is enough for the
            // manager to replace the set and raise OnNewDailyAchievementUpdate exactly once, with
            // a new end time in the future.
            int renewed = 0;
            Action onNew = () => renewed++;
            AchievementManager.OnNewDailyAchievementUpdate += onNew;
            try
            {
                FrameLoop.Step();
            }
            finally
            {
                AchievementManager.OnNewDailyAchievementUpdate -= onNew;
            }
            Assert.Equal(1, renewed);
            Assert.True(AchievementManager.GetDailyAchievementsCondition()[0].DailyEndTime > DateTime.UtcNow.Ticks);
        }
    }
}
