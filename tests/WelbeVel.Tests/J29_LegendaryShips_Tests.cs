/*
 * Checks how legendary ships are saved. Ships are registered in
 * Database.Instance.LegendaryShipData. LegendaryShipSaveDataHelper.LoadList builds save entries
 * from those definitions and from the saved prefs, and Save writes a list back. Each test first
 * deletes the local secure prefs, so no saved list from an earlier test is read. The tests cover
 * which ships are seeded, how a defeat and a changed ship type survive a save and reload, how
 * saved ships missing from the database are dropped, and how a legendary battle won through the
 * win screen marks the ship defeated.
 */
using System.Collections.Generic;
using MissionMap;
using UnityEngine;
using Xunit;

namespace WelbeVel.Tests
{
    public class J29_LegendaryShips_Tests : GameTest
    {
        /// <summary>
        /// Builds a ship definition as a ScriptableObject instance. T picks the kind of definition,
        /// and the tests show that the kind decides whether a ship is seeded and which save-data
        /// type it loads as.
        /// </summary>
        private static T Ship<T>(string id, int level, ShipType type) where T : LegendaryShipDataBase
        {
            var data = ScriptableObject.CreateInstance<T>();
            data.id = id;
            data.Level = level;
            data.ShipType = type;
            return data;
        }

        [Fact]
        public void LoadList_SeedsStartupShipsAtTheAccountLevel_AndKeepsADefeatAcrossLoads()
        {
            SecurePlayerPrefs.DeleteLocal();
            // Only the regular ship is expected back from a fresh load, so the event-ship
            // definition is not seeded into the list.
            Database.Instance.LegendaryShipData = new LegendaryShipDataBase[]
            {
                Ship<LegendaryShipData>("Kraken", 10, ShipType.HMS_Victory),
                Ship<LegendaryShipEventData>("ZhengShi", 20, ShipType.La_Creole),
            };
            Account.Instance.Level = 4;

            var list = LegendaryShipSaveDataHelper.LoadList();
            var kraken = Assert.Single(list);
            Assert.Equal("Kraken", kraken.Id);
            // The expected values fit the base level plus the account level. Here that is 10 + 4 =
            // 14, and the event ship in the next test gets 20 + 1 = 21.
            Assert.Equal(14, kraken.GetLevel());
            Assert.True(kraken.CanSpawn());

            // The account level is raised before saving, yet the reloaded ship still reports 14.
            // So the level kept in the save does not follow the new account level of 9.
            Account.Instance.Level = 9;
            list.SetDefeat("Kraken");
            LegendaryShipSaveDataHelper.Save(list);

            var reloaded = Assert.Single(LegendaryShipSaveDataHelper.LoadList());
            Assert.Equal("Kraken", reloaded.Id);
            Assert.False(reloaded.CanSpawn());
            Assert.Equal(14, reloaded.GetLevel());
        }

        [Fact]
        public void EventShipSave_KeepsItsKindAndShip_AndShipsGoneFromTheDatabaseAreDropped()
        {
            SecurePlayerPrefs.DeleteLocal();
            var eventShip = Ship<LegendaryShipEventData>("ZhengShi", 20, ShipType.La_Creole);
            Database.Instance.LegendaryShipData = new LegendaryShipDataBase[] { eventShip };
            Account.Instance.Level = 1;
            var saved = eventShip.CreateDefaultSaveData();
            // The type is changed after the entry is made, so the reload has to return the saved
            // type, not the one in the definition.
            saved.ShipType = ShipType.Santa_Sereia;
            // This save entry's id has no definition in the database, so the load is expected to
            // leave it out.
            var gone = Ship<LegendaryShipData>("Gone", 5, ShipType.HMS_Draver).CreateDefaultSaveData();
            LegendaryShipSaveDataHelper.Save(new List<LegendaryShipSaveData> { gone, saved });

            var loaded = Assert.Single(LegendaryShipSaveDataHelper.LoadList());
            Assert.IsType<LegendaryShipEventSaveData>(loaded);
            Assert.Equal(ShipType.Santa_Sereia, loaded.ShipType);
            Assert.Same(eventShip, loaded.LegendaryShipData);
            Assert.Equal(21, loaded.GetLevel());
        }

        [Fact]
        public void WonLegendaryBattle_IsSavedDefeated_AndTheMapNoLongerSpawnsIt()
        {
            SecurePlayerPrefs.DeleteLocal();
            // The prefab is kept inactive, so the ShipObject added next does not run its Awake
            // before its ShipData is assigned.
            var prefab = new GameObject("HMS_Victory"); // the ship the legendary sails, as the Database lists it
            prefab.SetActive(false);
            prefab.AddComponent<ShipObject>().ShipData = ShipsWorld.Ship("HMS_Victory");
            Database.Instance.Ships = new List<Database.Ship> { new Database.Ship { ID = "HMS_Victory", Prefab = prefab } };
            Database.Instance.LegendaryShipData = new LegendaryShipDataBase[] { Ship<LegendaryShipData>("Kraken", 10, ShipType.HMS_Victory) };
            Account.Instance.Level = 4;
            PlayerData.CurrentEnemy = LegendaryShipSaveDataHelper.LoadList()[0].GetShipData(); // the map ship engaged

            ShipType? destroyed = null;
            // Records the ship type that OnLegendaryDestroyed reports, so the test can check which
            // ship the win announced.
            EventManager.GenericDelegate<ShipType> onDestroyed = type => destroyed = type; // the achievement's condition
            EventManager.OnLegendaryDestroyed += onDestroyed;
            J20_Missions_Tests.OpenWinScreen();
            EventManager.OnLegendaryDestroyed -= onDestroyed;
            PlayerData.CurrentEnemy = null; // static: read by the screen, left to no later test
            Assert.Equal(ShipType.HMS_Victory, destroyed);

            // The reload after the win shows that the screen saved the ship as defeated, not just
            // flagged it in memory.
            var saved = Assert.Single(LegendaryShipSaveDataHelper.LoadList());
            Assert.True(saved.Defeated);
            Assert.False(saved.CanSpawn());
        }
    }
}
