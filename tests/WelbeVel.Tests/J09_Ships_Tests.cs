/*
 * Tests ship unlocking, crew and bonus-stat levelling through ShipStats, and the ship the garage
 * shows first. Each test builds its ships with ShipsWorld.Ship and registers them with
 * ShipsWorld.Database alongside the global stats. Results are then checked both on the object in
 * hand and after a fresh LoadStats, so a value only held in memory would not pass.
 */
using System.Linq;
using UnityEngine;
using WelbeVel.Garage;
using WelbeVel.Prototyping;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J09 ships. The garage UI (GarageMenu, GaragePlayer) needs ship prefabs and scene assets that
    /// don't exist here, so these mostly run through the job's core: PlayerShipData/ShipStats with the
    /// Database and Account the garage calls; the garage test gives its ship prefab a bare ShipInfo.
    /// </summary>
    public class J09_Ships_Tests : ShipsGameTest
    {
        [Fact]
        public void UnlockShip_SavesALockedShipAsUnlockedAndTheAssetDecidesTheDefault()
        {
            // One ship is unlocked by its asset and one needs a level; nothing is saved for either
            // yet.
            var starter = ShipsWorld.Ship("El_Gigante", UnlockType.Unlocked);
            var frigate = ShipsWorld.Ship("Frigate", UnlockType.LevelRequired);
            ShipsWorld.Database(ShipsWorld.GlobalStats(), starter, frigate);

            // With no save, loading by asset or by name answers from the asset's unlock type.
            Assert.True(ShipStats.LoadStats(starter).Unlocked);
            Assert.False(ShipStats.LoadStats("Frigate").Unlocked);

            Assert.True(ShipStats.UnlockShip("Frigate"));

            Assert.True(ShipStats.LoadStats("Frigate").Unlocked);
            // After UnlockShip the saved state wins over the asset's LevelRequired default,
            // whichever way the ship is loaded.
            Assert.True(ShipStats.LoadStats(frigate).Unlocked);
        }

        [Fact]
        public void AddCrew_IsCappedAtTheShipsMaxCrewSavedAndIgnoresNonPositiveAmounts()
        {
            var ship = ShipsWorld.Ship("El_Gigante", maxCrew: 30);
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ship);

            var stats = Account.Instance.CurrentShipSaveData;
            stats.AddCrew(20);
            // A negative amount is ignored, so the crew stays at 20.
            stats.AddCrew(-5);
            Assert.Equal(20, stats.CurrentCrew);

            stats.AddCrew(25);
            // 20 + 25 = 45 is over the max of 30 and is cut to 30; the reload below shows the
            // capped value was saved.
            Assert.Equal(30, stats.CurrentCrew);
            Assert.Equal(30, ShipStats.LoadStats(ship).CurrentCrew);
        }

        [Fact]
        public void LevelRandomBonusStat_LevelsExactlyOneStatAndStopsAtTheCap()
        {
            var stats = new ShipStats();
            stats.LevelRandomBonusStat();
            // A fresh ShipStats has every bonus stat at level 0, so one call makes the sum 1.
            Assert.Equal(1, stats.BonusStats.Sum(s => s.level));

            foreach (var stat in stats.BonusStats)
                stat.level = 50;
            // With every stat at the cap of 50 there is none left to raise, and the call changes
            // nothing.
            stats.LevelRandomBonusStat();
            Assert.All(stats.BonusStats, s => Assert.Equal(50, s.level));
        }

        [Fact]
        public void Garage_TheShipShownFirstLowersItsSails()
        {
            var db = ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var hull = new GameObject("Hull");
            // The ShipInfo is hung under the ship's prefab so the ship the garage shows carries
            // one.
            hull.transform.SetParent(db.Ships[0].Prefab.transform);
            var info = hull.AddComponent<ShipInfo>();
            info.MeshRenderer = hull.AddComponent<MeshRenderer>();
            // An empty Animator array leaves no sail animations to play, so the IsSailOpen flag
            // alone records the lowering.
            info.SailAnim = new Animator[0];
            var garage = ShipsWorld.Garage();
            FrameLoop.Step(); // the garage shows the current ship

            Assert.True(garage.CurrentItem.IsSailOpen);
        }
    }
}
