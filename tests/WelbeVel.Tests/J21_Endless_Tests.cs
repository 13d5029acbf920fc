/*
 * Tests endless mode through EndlessManager, which reads its starting wave and saved hull health
 * from SecurePlayerPrefs. WaveFinished raises wave-clear and victory events, repairs the saved
 * hull on boss waves, and moves the saved checkpoint forward. The results screen comes from a J20
 * helper, and RewardTrack hangs under it the parts a scene would hold. A defeat through
 * EmergencyRepair.Close sends the checkpoint back, which a new manager then reads.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Endless;
using WelbeVel.Quests;
using WelbeVel.Serialize;
using Xunit;

namespace WelbeVel.Tests
{
    public class J21_Endless_Tests : ShipsGameTest
    {
        [Theory]
        [InlineData(3, 0.3f)]
        [InlineData(4, 1f)]
        public void FinishedWaveIsClearedAndEveryFifthRepairsTheSavedHull(int checkpoint, float healthAfter)
        {
            // The manager reads this checkpoint when it is activated, as asserted below.
            SecurePlayerPrefs.SetInt("CurrentEndlessCheckpoint", checkpoint);
            var damaged = new HealthModifierSaveData { Health = 0.3f };
            // Serialized with TypeNameHandling.Auto, the same setting used to read the value back
            // after the wave.
            SecurePlayerPrefs.SetString("EndlessHealthModifer", damaged.JsonSerializeToString(TypeNameHandling.Auto));

            var go = new GameObject("Endless");
            go.SetActive(false);
            EndlessManager manager = go.AddComponent<EndlessManager>();
            // BossSpawnInterval is set before activation. The InlineData expects finishing wave 4
            // to restore health to 1, while wave 3 leaves it at 0.3.
            manager.BossSpawnInterval = 5;
            go.SetActive(true);
            Assert.Equal(checkpoint, manager.CurrentWave);
            Assert.Equal(0.3f, manager.PlayerHealth.Health);

            int clearedWave = -1, victories = 0;
            EventManager.GenericDelegate<int> onClear = w => clearedWave = w;
            EventManager.GenericDelegate<System.Action> onVictory = cb => victories++;
            EventManager.OnWaveClear += onClear;
            EventManager.OnShowVictoryAnimation += onVictory;
            try
            {
                // Called inside try, so both static handlers are removed even if it throws.
                manager.WaveFinished();
            }
            finally
            {
                EventManager.OnWaveClear -= onClear;
                EventManager.OnShowVictoryAnimation -= onVictory;
            }

            Assert.Equal(checkpoint, clearedWave);
            // Exactly one victory animation request is expected per finished wave.
            Assert.Equal(1, victories);
            var saved = SecurePlayerPrefs.GetString("EndlessHealthModifer", "")
                .JsonDeserializeFromString<HealthModifierSaveData>(TypeNameHandling.Auto);
            Assert.Equal(healthAfter, saved.Health);
        }

        /// <summary>A health bar of the track as the scene holds it: its parts are what the inspector fills.</summary>
        private class SceneHealthBar : EndlessHealthUI
        {
            /// <summary>
            /// Fills the protected fields that the inspector would fill. The manager's code reads
            /// them when the track shows its health bars.
            /// </summary>
            public void SetParts()
            {
                shipHealthBar = gameObject.AddComponent<Image>();
                repairShipButton = gameObject.AddComponent<WelbeVel.UI.UIButton>();
                repairShipButton.onClick = new UnityEngine.Events.UnityEvent(); // serialized in the scene
                shipRepairCostText = gameObject.AddComponent<Text>();
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

        /// <summary>The reward track of the EndlessComplete screen, three rewards long (waves 1-15).</summary>
        private static void RewardTrack(GameObject screen)
        {
            // Every part is created with a RectTransform, so the casts to RectTransform below
            // succeed.
            var go = new GameObject("EndlessRewards", typeof(RectTransform));
            go.transform.SetParent(screen.transform);
            EndlessRewardsUI track = go.AddComponent<EndlessRewardsUI>();
            track.Data = ScriptableObject.CreateInstance<EndlessRewardsData>();
            // Three entries, all null.
            track.Data.Rewards.AddRange(new QuestReward[3]);
            // Creates a named child of the track with a RectTransform and the given component.
            T Part<T>(string name) where T : Component
            {
                var part = new GameObject(name, typeof(RectTransform));
                part.transform.SetParent(go.transform);
                return part.AddComponent<T>();
            }
            // Each assignment inside the array both stores the bar on the track and feeds it to
            // the loop.
            foreach (SceneHealthBar bar in new[] { track.GemHealthBar = Part<SceneHealthBar>("GemHealth"), track.AdHealthBar = Part<SceneHealthBar>("AdHealth") })
            {
                bar.SetParts();
            }
            track.ScrollRect = Part<ScrollRect>("Scroll");
            track.Container = (RectTransform)track.ScrollRect.transform;
            // Viewport and Spacer share one rect.
            track.Viewport = track.Spacer = (RectTransform)Part<Image>("Viewport").transform;
            track.WaveIndicator = Part<Image>("Arrow").transform;
            track.DummyPrefab = Part<WaveDummy>("Dummy");
            track.DummyPrefab.Rect = (RectTransform)track.DummyPrefab.transform;
            track.RewardPreview = Part<WaveReward>("Preview");
            track.RewardPreview.Buttons = new WelbeVel.UI.UIButton[0];
            WaveButton button = track.WaveButtonPrefab = Part<WaveButton>("WaveButton");
            button.Animator = button.gameObject.AddComponent<Animator>();
            button.Locked = Part<Image>("Locked").gameObject;
            button.Selected = Part<Image>("Selected").gameObject;
            button.Completed = Part<Image>("Completed").gameObject;
        }

        [Fact]
        public void ClearedWaveMovesTheCheckpointAndADefeatResumesFromTheLastFifthWave()
        {
            SecurePlayerPrefs.SetInt("CurrentEndlessCheckpoint", 6);
            GameObject screen = J20_Missions_Tests.BattleEndScenes("EndlessComplete");
            RewardTrack(screen);
            // Added to an active object, so the manager reads checkpoint 6 at once.
            EndlessManager manager = new GameObject("Endless").AddComponent<EndlessManager>();
            Assert.Equal(6, manager.CurrentWave);

            manager.WaveFinished();
            // Frames let the results screen open after the wave ends.
            FrameLoop.Run(100);
            Assert.True(screen.activeSelf);
            // Finishing wave 6 saves checkpoint 7.
            Assert.Equal(7, SecurePlayerPrefs.GetInt("CurrentEndlessCheckpoint", 0));

            // Closing the emergency repair counts as a defeat. Checkpoint 7 falls back to 5, the
            // last multiple of five at or below it.
            new GameObject("EmergencyRepair").AddComponent<EmergencyRepair>().Close();
            FrameLoop.Run(150);
            Assert.Equal(5, SecurePlayerPrefs.GetInt("CurrentEndlessCheckpoint", 0));
            Assert.Equal(5, new GameObject("Endless").AddComponent<EndlessManager>().CurrentWave);
        }

        [Fact]
        public void NextWaveButton_ClosesTheResultsScreenAndPlaysTheNextWave()
        {
            GameObject screen = J20_Missions_Tests.BattleEndScenes("EndlessComplete");
            RewardTrack(screen);
            var go = new GameObject("Endless");
            go.SetActive(false);
            EndlessManager manager = go.AddComponent<EndlessManager>();
            manager.BossSpawnInterval = 5;
            go.SetActive(true);
            // A spawner, a camera tagged MainCamera and a battle player are created for the next
            // wave to start with.
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            J17_ShipControl_Tests.BattlePlayer();
            FrameLoop.Step();
            manager.WaveFinished();
            FrameLoop.Run(100);
            Assert.True(screen.activeSelf);

            var next = new GameObject("NextWave");
            next.SetActive(false);
            // The click event is set before activation, so GamePlayButtonUI finds it when it
            // starts.
            next.AddComponent<WelbeVel.UI.UIButton>().onClick = new UnityEngine.Events.UnityEvent(); // serialized in the scene
            next.AddComponent<GamePlayButtonUI>().Type = GamePlayButtonUI.ButtonType.NextWave;
            next.SetActive(true);
            next.GetComponent<WelbeVel.UI.UIButton>().onClick.Invoke();
            FrameLoop.Run(100);

            Assert.Equal(1, manager.CurrentWave);
            Assert.False(screen.activeSelf);
        }
    }
}
