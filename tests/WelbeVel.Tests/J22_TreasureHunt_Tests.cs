/*
 * Tests the hidden treasure mission and the treasure-map save. As the player ship nears the dig
 * spot, the mission switches its far, medium and close bar and ship markers and finally shows the
 * dig UI. Digging moves the current map from active to collected on Account. A second test shows
 * that an old save of plain integer lists and a main-quest index is read back into active and
 * collected TreasureID lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Serialize;
using Xunit;

namespace WelbeVel.Tests
{
    public class J22_TreasureHunt_Tests : GameTest
    {
        private static GameObject Child(string name) { return new GameObject(name); }

        [Fact]
        public void SailingUpToTheDigSpot_ShowsFarMediumCloseAndTheDigButton_AndDiggingMovesTheMapToCollected()
        {
            // Clears the stored values, so Account reads only what this test sets.
            SecurePlayerPrefs.DeleteLocal();
            Account.Instance.ActiveTreasureMaps.Property = new List<TreasureID> { TreasureID.Treasure_1, TreasureID.Treasure_2 };
            Account.Instance.CollectedTreasures.Property = new List<TreasureID>();
            // Treasure_2 is the map that digging should move to collected.
            PlayerData.CurrentTreasureID = TreasureID.Treasure_2;

            var go = new GameObject("HiddenTreasureMission");
            go.SetActive(false);
            var mission = go.AddComponent<HiddenTreasureMission>();
            mission.ShowTreasureUI = Child("ShowTreasureUI");
            mission.TreasureMapImage = Child("Map").AddComponent<Image>();
            mission.TreasureMapObject = Child("MapObject");
            mission.BarClose = Child("BarClose"); mission.BarMedium = Child("BarMedium"); mission.BarFar = Child("BarFar");
            mission.ShipClose = Child("ShipClose"); mission.ShipMedium = Child("ShipMedium"); mission.ShipFar = Child("ShipFar");
            var dig = Child("DigButton").AddComponent<Button>();
            dig.transform.SetParent(mission.ShowTreasureUI.transform);
            dig.onClick.AddListener(mission.OnCollectTreasure); // as the scene wires it
            go.SetActive(true);
            // The dig spot stays at the origin, so the player's distance from it equals its x.
            new GameObject("DigSpot").AddComponent<TreasureDigSpot>();
            var player = Child("PlayerShip");
            player.tag = "Player";

            var seen = new List<string>();
            foreach (float x in new[] { 400f, 200f, 100f, 30f })
            {
                player.transform.position = new Vector3(x, 0, 0);
                FrameLoop.Step();
                // Builds a code for each distance: C, M, F for the bars, c, m, f for the ships,
                // and " dig" when the dig UI is shown.
                seen.Add((mission.BarClose.activeSelf ? "C" : "") + (mission.BarMedium.activeSelf ? "M" : "") + (mission.BarFar.activeSelf ? "F" : "")
                    + (mission.ShipClose.activeSelf ? "c" : "") + (mission.ShipMedium.activeSelf ? "m" : "") + (mission.ShipFar.activeSelf ? "f" : "")
                    + (mission.ShowTreasureUI.activeSelf ? " dig" : ""));
            }
            // At 400 only the far bar and far ship show. At 200 the medium bar is added and the
            // medium ship replaces the far one. At 100 all bars show with the close ship. At 30
            // the dig UI appears as well.
            Assert.Equal(new List<string> { "Ff", "MFm", "CMFc", "CMFc dig" }, seen);

            dig.onClick.Invoke();
            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_1 }, Account.Instance.ActiveTreasureMaps.Property);
            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_2 }, Account.Instance.CollectedTreasures.Property);
        }

        [Fact]
        public void OldSave_GetsBackTheMapOfEveryFinishedMainQuestNotYetCollected()
        {
            SecurePlayerPrefs.DeleteLocal();
            // An old-format save: main quest index 3, collected maps stored as the XML integer
            // list {1}, and no active maps.
            SecurePlayerPrefs.SetInt("CurrentMainQuestIndex", 3);
            SecurePlayerPrefs.SetString("CollectedTreasureMaps", SerializeToString.XmlSerializeToString(new List<int> { 1 }));
            SecurePlayerPrefs.SetString("ActiveTreasureMaps", SerializeToString.XmlSerializeToString(new List<int>()));

            // The stored 1 comes back as the collected Treasure_2, and the other finished quests'
            // maps, Treasure_1 and Treasure_3, return as active.
            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_1, TreasureID.Treasure_3 }, Account.Instance.ActiveTreasureMaps.Property);
            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_2 }, Account.Instance.CollectedTreasures.Property);
        }
    }
}
