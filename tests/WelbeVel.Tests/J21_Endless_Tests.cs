using Newtonsoft.Json;
using UnityEngine;
using WelbeVel.Serialize;
using Xunit;

namespace WelbeVel.Tests
{
    public class J21_Endless_Tests : GameTest
    {
        [Theory]
        [InlineData(3, 0.3f)]
        [InlineData(4, 1f)]
        public void FinishedWaveIsClearedAndEveryFifthRepairsTheSavedHull(int checkpoint, float healthAfter)
        {
            SecurePlayerPrefs.SetInt("CurrentEndlessCheckpoint", checkpoint);
            var damaged = new HealthModifierSaveData { Health = 0.3f };
            SecurePlayerPrefs.SetString("EndlessHealthModifer", damaged.JsonSerializeToString(TypeNameHandling.Auto));

            var go = new GameObject("Endless");
            go.SetActive(false);
            EndlessManager manager = go.AddComponent<EndlessManager>();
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
                manager.WaveFinished();
            }
            finally
            {
                EventManager.OnWaveClear -= onClear;
                EventManager.OnShowVictoryAnimation -= onVictory;
            }

            Assert.Equal(checkpoint, clearedWave);
            Assert.Equal(1, victories);
            var saved = SecurePlayerPrefs.GetString("EndlessHealthModifer", "")
                .JsonDeserializeFromString<HealthModifierSaveData>(TypeNameHandling.Auto);
            Assert.Equal(healthAfter, saved.Health);
        }
    }
}
