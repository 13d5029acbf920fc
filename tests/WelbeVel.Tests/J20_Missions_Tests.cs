/*
 * Tests for missions: objectives running in order, time limits that succeed or fail when they run
 * out, player deaths failing a mission once, result menus appearing after the battle-end
 * animations, target counts scaled by difficulty, and the win screen granting its rewards.
 * Handlers on static events are added inside try and removed in finally so no test leaves counters
 * attached for the next. BattleEndScenes and OpenWinScreen build the menu manager, animations and
 * finish UI in code, with the references a scene would serialize.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    public class J20_Missions_Tests : GameTest
    {
        /// <summary>A mission as a scene holds it: the objectives list is what the inspector fills.</summary>
        private class SceneMission : Mission
        {
            /// <summary>
            /// Replaces the objectives list with the given objectives.
            /// </summary>
            public void SetObjectives(params MissionObjective[] objectives)
            {
                Objectives = new List<MissionObjective>(objectives);
            }
        }

        /// <summary>
        /// An objective with a single time-limit condition; with successOnZero true, running out of
        /// time completes it, and with false it fails the mission, as
        /// RunningOutOfTimeOrLosingTheShipFailsTheMissionOnce shows.
        /// </summary>
        private static MissionObjective TimeLimit(float seconds, bool successOnZero)
        {
            return new MissionObjective
            {
                ObjectiveConditionData = new List<ObjectiveConditionData>
                {
                    new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = seconds, SuccessOnZero = successOnZero }
                }
            };
        }

        /// <summary>
        /// The mission stays inactive until its objectives are set, so it starts with them on
        /// activation.
        /// </summary>
        private static SceneMission StartMission(params MissionObjective[] objectives)
        {
            var go = new GameObject("Mission");
            go.SetActive(false);
            SceneMission mission = go.AddComponent<SceneMission>();
            mission.SetObjectives(objectives);
            go.SetActive(true);
            return mission;
        }

        [Fact]
        public void MissionRunsItsObjectivesInOrderAndCompletesOnce()
        {
            int objectivesDone = 0, completed = 0, defeats = 0;
            EventManager.Event onObjective = () => objectivesDone++;
            EventManager.Event onComplete = () => completed++;
            EventManager.GenericDelegate<System.Action> onDefeat = cb => defeats++;
            MissionEvents.OnObjectiveComplete += onObjective;
            EventManager.OnPreMissionComplete += onComplete;
            EventManager.OnShowDefeatAnimation += onDefeat;
            try
            {
                SceneMission mission = StartMission(TimeLimit(1f, true), TimeLimit(2f, true));
                // One frame starts the mission on its first objective.
                FrameLoop.Step();
                Assert.True(mission.IsActive);
                Assert.Equal(0, mission.CurrentObjectiveIndex);

                // After the 1 s limit has run out, the mission moves to objective 1; the objective
                // event fired once and the mission has not completed.
                FrameLoop.Run(40);
                Assert.Equal(1, mission.CurrentObjectiveIndex);
                Assert.Equal(1, objectivesDone);
                Assert.Equal(0, completed);

                // The 2 s objective then finishes: the mission is inactive, has no current
                // objective, and completed once.
                FrameLoop.Run(70);
                Assert.False(mission.IsActive);
                Assert.Null(mission.CurrentMissionObjective);
                Assert.Equal(1, completed);

                // A player death after the mission ended no longer fails it.
                EventManager.PlayerKilled();
                FrameLoop.Run(30);
                Assert.Equal(0, defeats);
                Assert.Equal(1, completed);
            }
            finally
            {
                MissionEvents.OnObjectiveComplete -= onObjective;
                EventManager.OnPreMissionComplete -= onComplete;
                EventManager.OnShowDefeatAnimation -= onDefeat;
            }
        }

        [Fact]
        public void RunningOutOfTimeOrLosingTheShipFailsTheMissionOnce()
        {
            int completed = 0, defeats = 0;
            EventManager.Event onComplete = () => completed++;
            EventManager.GenericDelegate<System.Action> onDefeat = cb => defeats++;
            EventManager.OnPreMissionComplete += onComplete;
            EventManager.OnShowDefeatAnimation += onDefeat;
            try
            {
                // The first limit fails when it runs out, so the mission stops at index 0 and
                // never reaches the second.
                SceneMission timed = StartMission(TimeLimit(1f, false), TimeLimit(1f, true));
                FrameLoop.Run(45);
                Assert.False(timed.IsActive);
                Assert.Equal(0, timed.CurrentObjectiveIndex);
                // One defeat from the failed time limit.
                Assert.Equal(1, defeats);

                Object.Destroy(timed.gameObject);
                SceneMission sunk = StartMission(TimeLimit(60f, true));
                FrameLoop.Step();
                EventManager.PlayerKilled();
                // Two deaths in a row add only one defeat: the total goes from 1 to 2.
                EventManager.PlayerKilled();
                FrameLoop.Run(5);
                Assert.False(sunk.IsActive);
                Assert.Equal(2, defeats);
                Assert.Equal(0, completed);
            }
            finally
            {
                EventManager.OnPreMissionComplete -= onComplete;
                EventManager.OnShowDefeatAnimation -= onDefeat;
            }
        }

        /// <summary>
        /// What the battle's scenes hold for the end of a mission: the menu manager with the result menu (closed) and
        /// the VictoryAnimation and DefeatAnimation scenes' animations. Returns the result menu.
        /// </summary>
        internal static GameObject BattleEndScenes(string resultMenu)
        {
            // The manager is filled while inactive; its result menu is marked to initialize and
            // starts closed, as the tests check.
            var canvas = new GameObject("Menus");
            canvas.SetActive(false);
            var menu = new GameObject(resultMenu);
            menu.transform.SetParent(canvas.transform);
            canvas.AddComponent<MenuManager>().Menus = new List<MenuInfo>
            {
                new MenuInfo
                {
                    Id = resultMenu, Name = resultMenu, MenuRect = menu.transform, InitializeMenu = true,
                    SiblingIndex = new SiblingIndexInfo(), CanvasSorting = new CanvasSorting() // serialized in the scene
                }
            };
            canvas.SetActive(true);
            // One BattleEndAnimation each for victory and defeat, named as their scenes are.
            foreach (bool defeat in new[] { false, true })
            {
                var go = new GameObject(defeat ? "DefeatAnimation" : "VictoryAnimation");
                go.SetActive(false);
                go.AddComponent<BattleEndAnimation>().Defeat = defeat;
                go.SetActive(true);
            }
            // One frame lets the new objects finish starting up before a test uses them.
            FrameLoop.Step();
            return menu;
        }

        [Fact]
        public void SunkPlayerFailsTheMissionAndTheDefeatScreenFollowsItsAnimation()
        {
            GameObject failMenu = BattleEndScenes("MissionFail");
            SceneMission mission = StartMission(TimeLimit(60f, true));
            PlayerHealth hull = new GameObject("Player").AddComponent<PlayerHealth>();
            FrameLoop.Step();

            // Damage equal to the starting health sinks the player.
            hull.TakeDamage(hull.StartHealth, ProjectileType.MortarBall, Vector3.zero, null);
            Assert.False(hull.IsAlive());
            // The mission fails on the hit itself, before any frame runs.
            Assert.False(mission.IsActive);
            FrameLoop.Run(30);
            // The defeat animation is still playing after 30 frames, so the fail menu is not shown
            // yet.
            Assert.False(failMenu.activeSelf);
            FrameLoop.Run(70);
            // After 70 more frames the animation has ended and the fail menu is open.
            Assert.True(failMenu.activeSelf);
        }

        [Fact]
        public void SinkingTheLastTargetLetsTheQuitButtonOpenTheVictoryScreen()
        {
            GameObject completeMenu = BattleEndScenes("MissionComplete");
            Health target = new GameObject("Target").AddComponent<Health>();
            SceneMission mission = StartMission(new MissionObjective
            {
                ObjectiveConditionData = new List<ObjectiveConditionData>
                {
                    new ObjectiveConditionData
                    {
                        ConditionType = ConditionType.DestroyTargets, RequiredTargets = 1,
                        Destructibles = new[] { new MissionDestructibles { DestructibleItems = new[] { target.transform } } }
                    }
                }
            });
            var quit = new GameObject("Quit");
            quit.SetActive(false);
            // The button's onClick event is set up as a scene would serialize it, before the quit
            // component is added.
            quit.AddComponent<UIButton>().onClick = new UnityEngine.Events.UnityEvent(); // serialized in the scene
            quit.AddComponent<MissionQuitButton>();
            quit.SetActive(true);
            FrameLoop.Step();

            // Full damage sinks the one required target.
            target.TakeDamage(target.StartHealth, ProjectileType.Cannonball, Vector3.zero, null);
            FrameLoop.Run(5);
            // Sinking the last target ends the mission within five frames.
            Assert.False(mission.IsActive);
            quit.GetComponent<UIButton>().onClick.Invoke();
            // The victory screen appears only after the quit click and the frames that follow it.
            FrameLoop.Run(100);
            Assert.True(completeMenu.activeSelf);
        }

        [Theory]
        [InlineData(1, 3u, 3)]
        [InlineData(2, 4u, 6)]
        public void HarderDifficultiesAskForAQuarterMoreTargetsEachStep(int difficulty, uint required, int expected)
        {
            // The difficulty is read from the LoadInScenes singleton when the objective begins.
            WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty = difficulty;
            var objective = new MissionObjective
            {
                ObjectiveConditionData = new List<ObjectiveConditionData>
                {
                    new ObjectiveConditionData { ConditionType = ConditionType.DestroyTargets, RequiredTargets = required }
                }
            };
            // An empty global objective, passed by ref as Begin requires.
            var global = new GlobalMissionObjective(new List<ObjectiveConditionData>());

            objective.Begin(ref global);

            // The cases fit a multiplier of 1 + 0.25 × difficulty with the fraction dropped: 3 ×
            // 1.25 = 3.75 gives 3, and 4 × 1.5 = 6.
            Assert.Equal(expected, objective.objectiveConditions[0].GetConditionAmount());
        }

        [Fact]
        public void ABegunObjectiveCountsOnlyItsCompleteConditions()
        {
            MissionObjective objective = TimeLimit(1f, true);
            // A DestroyTargets condition with no destructibles, which stays incomplete while the
            // time limit runs out.
            objective.ObjectiveConditionData.Add(new ObjectiveConditionData { ConditionType = ConditionType.DestroyTargets, RequiredTargets = 1 });
            var global = new GlobalMissionObjective(new List<ObjectiveConditionData>());
            objective.Begin(ref global);
            // Right after Begin neither condition is complete.
            Assert.Equal(0, objective.ObjectiveConditionCompleteCount());

            for (int i = 0; i < 40; i++) // the mission updates its objective each frame
            {
                FrameLoop.Step();
                objective.UpdateObjective();
            }
            // Only the expired time limit counts; the target condition is still open.
            Assert.Equal(1, objective.ObjectiveConditionCompleteCount());
        }

        /// <summary>
        /// A stats bar whose amount text sits under parent and whose AmountObject is that text's
        /// transform.
        /// </summary>
        private static MissionFinishUI.StatsBar Bar(Transform parent)
        {
            var text = new GameObject("Amount").AddComponent<UnityEngine.UI.Text>();
            text.transform.SetParent(parent);
            return new MissionFinishUI.StatsBar { AmountText = text, AmountObject = text.transform };
        }

        /// <summary>The MissionComplete menu with its serialized references, opened (OnEnable) for the won battle.</summary>
        internal static MissionFinishUI OpenWinScreen()
        {
            var go = new GameObject("MissionComplete");
            // Inactive until every reference is set, so OnEnable sees a complete screen.
            go.SetActive(false);
            var ui = go.AddComponent<MissionFinishUI>();
            ui.FailType = MissionFinishUI.eFailType.Complete;
            ui.audioSouce = go.AddComponent<AudioSource>();
            ui.CurrentCurrency = Bar(go.transform);
            ui.NormalGoldReward = Bar(go.transform);
            ui.NormalXpReward = Bar(go.transform);
            ui.PremiumGoldReward = Bar(go.transform);
            ui.PremiumXpReward = Bar(go.transform);
            ui.OldXpBar = go.AddComponent<UnityEngine.UI.Image>();
            // One image serves as both the old and gained XP bars.
            ui.GainedXpBar = ui.OldXpBar;
            ui.XpBarGlow = new GameObject("Glow").AddComponent<RectTransform>();
            ui.XpBarGlow.gameObject.AddComponent<UnityEngine.UI.Image>();
            // The level and progress texts share the current-currency text.
            ui.LevelText = ui.LevelPrecentText = ui.XpProgressText = ui.CurrentCurrency.AmountText;
            var levelUp = new GameObject("LevelUp");
            levelUp.SetActive(false); // shown by a level up only
            ui.LevelUpAnimScript = levelUp.AddComponent<LevelUpAnim>();
            ui.LevelUpAnimScript.LevelUpCanvasGroup = levelUp.AddComponent<CanvasGroup>();
            ui.RewardVideo = new GameObject("Double").AddComponent<WelbeVel.UI.UIButton>();
            ui.ButtomNavButtons = new GameObject("Nav");
            ui.GetPremiumButton = new GameObject("Premium");
            ui.NormalDoubleReward = new GameObject("DoubleReward");
            ui.PremiumClaimButton = new GameObject("PremiumClaim");
            ui.NormalClaimButton = new GameObject("Claim");
            // The claim button calls DoClaim, as the scene wires it.
            ui.NormalClaimButton.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(ui.DoClaim);
            go.SetActive(true);
            return ui;
        }

        [Fact]
        public void WinScreen_CountsTheBattlesGoldAndXp_AndClaimGrantsThem()
        {
            SecurePlayerPrefs.DeleteLocal();
            Account account = Account.Instance;
            account.Level = 5;
            var enemy = new MissionMap.EnemyShipData(account.Level);
            // The won battle's enemy, which the screen reads when it opens.
            PlayerData.CurrentEnemy = enemy;
            int gold = account.HardCurrencyProperty.Property, xp = account.Experience;

            MissionFinishUI ui = OpenWinScreen();
            PlayerData.CurrentEnemy = null; // static: read by the screen, left to no later test
            // 200 frames let the screen count the rewards up to their final values.
            FrameLoop.Run(200);

            // The XP awarded for the battle's experience on the non-premium path, which is what
            // the normal XP bar shows.
            int battleXp = account.FinalXp(enemy.Experience, false);
            Assert.Equal(enemy.GoldReward.Amount.ToString(), ui.NormalGoldReward.AmountText.text);
            Assert.Equal(battleXp.ToString(), ui.NormalXpReward.AmountText.text);
            Assert.True(ui.NormalClaimButton.activeSelf);
            ui.NormalClaimButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            // Claiming adds the gold reward and the battle XP to what the account held before the
            // screen opened.
            Assert.Equal(gold + (int)enemy.GoldReward.Amount, account.HardCurrencyProperty.Property);
            Assert.Equal(xp + battleXp, account.Experience);
        }
    }
}
