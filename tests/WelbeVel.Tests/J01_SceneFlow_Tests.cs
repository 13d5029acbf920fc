using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>J01 Scene flow: LoadInScenes queues the scenes of each mode and finishes the load on the frame loop.</summary>
    public class J01_SceneFlow_Tests : GameTest
    {
        [Fact]
        public void LoadMenu_LoadsHubScenesWithTheStoryDialogueOnlyOnTheFirstVisit()
        {
            SecurePlayerPrefs.DeleteAll();
            int done = 0;
            Action onDone = () => done++;
            LoadInScenes.OnDoneHandler += onDone;
            try
            {
                LoadInScenes.Instance.LoadMenu();
                Assert.True(FrameLoop.RunUntil(() => done == 1, 300));
                Assert.Equal(new[] { "Hub", "HubEssentials", "HubStoryDialogue" }, SceneManager.Requested.ToArray());
                Assert.Equal(SceneState.Hub, LoadInScenes.SceneState);
                Assert.True(SceneManager.GetSceneByName("Hub").isLoaded);

                LoadInScenes.Instance.LoadMenu();
                Assert.True(FrameLoop.RunUntil(() => done == 2, 300));
                Assert.Equal(new[] { "Hub", "HubEssentials" }, SceneManager.Requested.Skip(3).ToArray());
            }
            finally
            {
                LoadInScenes.OnDoneHandler -= onDone;
            }
        }

        [Fact]
        public void LoadGameplay_GivesASpookyShipOnlyOvercastMapsNeverTheSameTwice_AndDoesNothingWithoutAnEnemy()
        {
            PlayerData.CurrentEnemy = null;
            LoadInScenes.Instance.LoadGameplay();
            Assert.Empty(SceneManager.Requested);
            Assert.Equal(SceneState.Gameplay, LoadInScenes.SceneState);

            Account.Instance.CurrentPlayerShipData = ScriptableObject.CreateInstance<PlayerShipData>();
            Account.Instance.CurrentPlayerShipData.Ability = PlayerShipData.SpecialAbility.Spoopy;
            // The loader only asks whether there is an enemy and whether it is a story or main-quest one; rolling a
            // real one needs the ship database asset, which isn't in the tree, so a blank (non-story) enemy stands.
            PlayerData.CurrentEnemy = (MissionMap.EnemyShipData)RuntimeHelpers.GetUninitializedObject(typeof(MissionMap.EnemyShipData));
            string last = null;
            for (int i = 0; i < 40; i++)
            {
                int before = SceneManager.Requested.Count;
                LoadInScenes.Instance.LoadGameplay();
                string[] asked = SceneManager.Requested.Skip(before).ToArray();
                Assert.StartsWith("Battlemap_", asked[0]);
                Assert.EndsWith("Overcast", asked[0]);
                Assert.Equal(new[] { "Essentials", "VictoryAnimation", "DefeatAnimation", "MissionDestroy" }, asked.Skip(1).ToArray());
                Assert.NotEqual(last, asked[0]);
                last = asked[0];
                FrameLoop.Step();
            }
            PlayerData.CurrentEnemy = null;
        }
    }
}
