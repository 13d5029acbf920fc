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
        public void HiddenTreasureMission_ShowsHotColdCues_AndCollectingMovesTheMapToCollected()
        {
            SecurePlayerPrefs.DeleteLocal();
            Account.Instance.ActiveTreasureMaps.Property = new List<TreasureID> { TreasureID.Treasure_1, TreasureID.Treasure_2 };
            Account.Instance.CollectedTreasures.Property = new List<TreasureID>();
            PlayerData.CurrentTreasureID = TreasureID.Treasure_2;

            var go = new GameObject("HiddenTreasureMission");
            go.SetActive(false);
            var mission = go.AddComponent<HiddenTreasureMission>();
            mission.ShowTreasureUI = Child("ShowTreasureUI");
            mission.TreasureMapImage = Child("Map").AddComponent<Image>();
            mission.TreasureMapObject = Child("MapObject");
            mission.BarClose = Child("BarClose"); mission.BarMedium = Child("BarMedium"); mission.BarFar = Child("BarFar");
            mission.ShipClose = Child("ShipClose"); mission.ShipMedium = Child("ShipMedium"); mission.ShipFar = Child("ShipFar");
            go.SetActive(true);
            FrameLoop.Step();
            Assert.False(mission.ShowTreasureUI.activeSelf);

            EventManager.PlayerTreasureEnter();
            Assert.True(mission.ShowTreasureUI.activeSelf);
            EventManager.TreasureMediumDistance();
            Assert.Equal(new[] { false, true, true }, new[] { mission.BarClose.activeSelf, mission.BarMedium.activeSelf, mission.BarFar.activeSelf });
            Assert.Equal(new[] { false, true, false }, new[] { mission.ShipClose.activeSelf, mission.ShipMedium.activeSelf, mission.ShipFar.activeSelf });
            EventManager.TreasureCloseDistance();
            Assert.Equal(new[] { true, true, true }, new[] { mission.BarClose.activeSelf, mission.BarMedium.activeSelf, mission.BarFar.activeSelf });
            Assert.Equal(new[] { true, false, false }, new[] { mission.ShipClose.activeSelf, mission.ShipMedium.activeSelf, mission.ShipFar.activeSelf });

            mission.OnCollectTreasure();
            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_1 }, Account.Instance.ActiveTreasureMaps.Property);
            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_2 }, Account.Instance.CollectedTreasures.Property);
        }

        [Fact]
        public void OldSave_GetsBackTheMapOfEveryFinishedMainQuestNotYetCollected()
        {
            SecurePlayerPrefs.DeleteLocal();
            SecurePlayerPrefs.SetInt("CurrentMainQuestIndex", 3);
            SecurePlayerPrefs.SetString("CollectedTreasureMaps", SerializeToString.XmlSerializeToString(new List<int> { 1 }));
            SecurePlayerPrefs.SetString("ActiveTreasureMaps", SerializeToString.XmlSerializeToString(new List<int>()));

            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_1, TreasureID.Treasure_3 }, Account.Instance.ActiveTreasureMaps.Property);
            Assert.Equal(new List<TreasureID> { TreasureID.Treasure_2 }, Account.Instance.CollectedTreasures.Property);
        }
    }
}
