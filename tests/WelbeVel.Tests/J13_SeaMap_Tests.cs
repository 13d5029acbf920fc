/*
 * Tests for the sea map: randomly rolled enemy encounters and their fleets, the level budget
 * QuestGenerator spends on ships, a map ship sailing toward its target, and custom location
 * markers re-registering their own icons. The roll tests clear the local save first and repeat the
 * roll many times, since each roll is random.
 */
using System.Collections.Generic;
using MissionMap;
using UnityEngine;
using UnityEngine.AI;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;
using Xunit;

namespace WelbeVel.Tests
{
    public class J13_SeaMap_Tests : GameTest
    {
        [Fact]
        public void Encounter_RollsNearThePlayerLevel_WithAFactionAFleetAndGoldApartFromCargo()
        {
            // Clears local prefs so every roll starts from a fresh save.
            SecurePlayerPrefs.DeleteLocal();
            for (int i = 0; i < 30; i++)
            {
                var enemy = new MissionMap.EnemyShipData(10);
                // For player level 10, the rolled level stays within 7 to 12.
                Assert.InRange(enemy.Level, 7, 12);
                Assert.NotEqual(Factions.None, enemy.Faction);
                // The fleet for the rolled level: its first ship is the encounter's own ship and
                // the rest are its adds, none when Adds is null.
                var fleet = QuestGenerator.GetEnemies(enemy.Level, false);
                Assert.Equal(fleet[0], enemy.ShipType);
                Assert.Equal(fleet.Count - 1, enemy.Adds == null ? 0 : enemy.Adds.Length);
                // Gold is kept apart from cargo, and no cargo entry has type None.
                Assert.DoesNotContain(enemy.Cargo, c => c.Type == ItemType.None);
                Assert.Equal(RewardManager.GetExperienceFromCombatLevel(enemy.Level), enemy.Experience);
            }
        }

        [Fact]
        public void NewPlayer_EveryEncounterRollHasAShip()
        {
            SecurePlayerPrefs.DeleteLocal();
            for (int i = 0; i < 20; i++)
            {
                // Even at level 0 each roll yields one of the two ships expected for a new player.
                Assert.Contains(new MissionMap.EnemyShipData(0).ShipType, new[] { ShipType.HMS_Draver, ShipType.La_Creole });
            }
        }

        [Theory]
        [InlineData(22, new[] { ShipType.Santa_Sereia, ShipType.La_Creole })]
        [InlineData(100, new[] { ShipType.HMS_Victory, ShipType.La_Estagon, ShipType.La_Creole })]
        public void Fleet_SpendsTheLevelBudgetOnTheStrongestShipsFirst_AtMostThree(int level, ShipType[] expected)
        {
            // Level 22 buys two ships and level 100 three, listed strongest first.
            Assert.Equal(new List<ShipType>(expected), QuestGenerator.GetEnemies(level, false));
        }

        /// <summary>A map ship with only MapCharacter's own movement (the class is abstract).</summary>
        private class Sailer : MapCharacter
        {
        }

        [Fact]
        public void MapShip_SailsTowardItsTargetByItsVelocity()
        {
            var ship = new GameObject("Ship");
            // Inactive while the Rigidbody, a child NavMeshAgent and the acceleration are set, so
            // the ship starts with all of them.
            ship.SetActive(false);
            ship.AddComponent<Rigidbody>();
            new GameObject("Agent").AddComponent<NavMeshAgent>().transform.SetParent(ship.transform);
            var sailer = ship.AddComponent<Sailer>();
            sailer.Acceleration = 6f;
            ship.SetActive(true);

            sailer.SetTarget(new Vector3(0f, 0f, 500f));
            FrameLoop.Run(60);

            // After 60 frames the ship has moved at least 5 units along z and not past the 500
            // target.
            Assert.InRange(ship.transform.position.z, 5f, 500f);
            // The position's length equals its z to three decimals, so the ship moved straight
            // toward the target with no sideways drift.
            Assert.Equal(ship.transform.position.z, ship.transform.position.magnitude, 3);
        }

        [Fact]
        public void CustomMarkers_EachKeepTheirOwnIcon_WhenShownAgain()
        {
            var db = ShipsWorld.Database(ShipsWorld.GlobalStats());
            // A Custom location entry in the database for the markers to use.
            db.Locations.Add(new Database.Location { LocationType = LocationType.Custom });
            var markers = new List<MapLocationCustomScenes>();
            foreach (string name in new[] { "Wreck", "Reef" })
            {
                var go = new GameObject(name);
                go.SetActive(false);
                var marker = go.AddComponent<MapLocationCustomScenes>();
                marker.SetUIInfo(new CustomQuestUIInfo());
                marker.MapIconPrefab = new GameObject(name + "Icon").AddComponent<MapIconUI>();
                go.SetActive(true);
                markers.Add(marker);
            }
            // One frame lets both markers register their icons before the handler is added.
            FrameLoop.Step(); // both markers register their icons

            MapIconUI shown = null;
            // Records the icon prefab carried by the location each registration sends.
            EventManager.GenericTripleDelegate<Transform, Database.Location, Vector2> register = (t, location, offset) => shown = location.MapIconPrefab;
            MissionMapEvents.OnRegisterMapIcon += register;
            // Disabling and re-enabling the first marker makes it register its icon again.
            markers[0].gameObject.SetActive(false);
            markers[0].gameObject.SetActive(true);
            // Unsubscribed before the assertion so the static event keeps no handler from this
            // test.
            MissionMapEvents.OnRegisterMapIcon -= register;

            // The first marker's own prefab is sent, not that of "Reef", the marker created last.
            Assert.Same(markers[0].MapIconPrefab, shown);
        }
    }
}
