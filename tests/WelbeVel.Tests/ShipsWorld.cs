using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Garage;

namespace WelbeVel.Tests
{
    /// <summary>
    /// Builds what the hub's assets would hold for the J09-J12, J27 and J28 tests: a Database with a
    /// GlobalStats asset and player ships (a prefab with ShipObject pointing at PlayerShipData), and
    /// an empty save.
    /// </summary>
    internal static class ShipsWorld
    {
        public static GlobalStats GlobalStats()
        {
            var gs = ScriptableObject.CreateInstance<GlobalStats>();
            gs.name = "GlobalStats";
            gs.WarehouseMaxStackSize = new MinMax { Min = 100, Max = 500 };
            gs.ShipInventorySpace = new MinMax { Min = 2, Max = 10 };
            gs.ShipStats = new[]
            {
                new ShipStatistics { Type = UpgradeSlotType.Damage, Value = 10 },
                new ShipStatistics { Type = UpgradeSlotType.Hull, Value = 10 },
                new ShipStatistics { Type = UpgradeSlotType.Speed, Value = 10 },
                new ShipStatistics { Type = UpgradeSlotType.Crew, Value = 10 },
                new ShipStatistics { Type = UpgradeSlotType.Cargo, Value = 10 },
                new ShipStatistics { Type = UpgradeSlotType.Reload, Value = 10 },
            };
            gs.GlobalUpgradeValues = new[] { 1f, 2f, 4f };
            return gs;
        }

        public static PlayerShipData Ship(string name, UnlockType unlock = UnlockType.Unlocked, int maxCrew = 100, float inventorySpace = 0f, float cargoMin = 50f, float cargoMax = 100f)
        {
            var ship = ScriptableObject.CreateInstance<PlayerShipData>();
            ship.name = name;
            ship.UnlockType = unlock;
            ship.MaxCrew = maxCrew;
            ship.InventorySpace = inventorySpace;
            ship.ShipMaxUpgrade = new[]
            {
                new ShipUpgrade { Type = UpgradeSlotType.Damage, Min = 40, Max = 80 },
                new ShipUpgrade { Type = UpgradeSlotType.Hull, Min = 200, Max = 400 },
                new ShipUpgrade { Type = UpgradeSlotType.Speed, Min = 10, Max = 20 },
                new ShipUpgrade { Type = UpgradeSlotType.Crew, Min = 0, Max = 0 },
                new ShipUpgrade { Type = UpgradeSlotType.Cargo, Min = cargoMin, Max = cargoMax },
                new ShipUpgrade { Type = UpgradeSlotType.Reload, Min = 1, Max = 2 },
            };
            return ship;
        }

        /// <summary>
        /// The Database object as the hub scene would hold it, made before anything asks for
        /// Database.Instance, then an empty save. SecurePlayerPrefs keeps its save data in a static
        /// cache; the game's own DeleteAll empties it (and drops the power-up cache). DeleteAll also
        /// raises OnDataLoaded, which reaches Accounts of earlier tests (they never unsubscribe), so
        /// it runs only once this Database exists.
        /// </summary>
        public static Database Database(GlobalStats globalStats, params PlayerShipData[] ships)
        {
            var go = new GameObject("Database");
            go.SetActive(false);
            var db = go.AddComponent<Database>();
            db.GlobalStats = globalStats;
            db.Ships = new List<Database.Ship>();
            foreach (var data in ships)
            {
                var prefab = new GameObject(data.name);
                prefab.SetActive(false);
                prefab.AddComponent<ShipObject>().ShipData = data;
                db.Ships.Add(new Database.Ship { ID = data.name, Prefab = prefab, ShopItem = true });
            }
            go.SetActive(true);
            SecurePlayerPrefs.DeleteAll();
            return db;
        }

        /// <summary>
        /// The garage as the hub scene holds it: a GarageMenu whose ship prefab is a GaragePlayer with a
        /// sail material. It shows the current ship on the next frame.
        /// </summary>
        public static GarageMenu Garage()
        {
            var shipGo = new GameObject("GarageShip");
            shipGo.SetActive(false);
            var garageGo = new GameObject("Garage");
            garageGo.SetActive(false);
            var garage = garageGo.AddComponent<GarageMenu>();
            garage.ItemPrefab = shipGo.AddComponent<GaragePlayer>();
            garage.ItemPrefab.DefaultSailMaterial = new Material((Shader)null);
            garageGo.SetActive(true);
            return garage;
        }

        /// <summary>A firing cone's side under cones: its trigger, shown by a renderer.</summary>
        public static TriggerEvents Cone(GameObject cones, string side)
        {
            var cone = new GameObject(side);
            cone.transform.SetParent(cones.transform);
            cone.AddComponent<MeshRenderer>();
            return cone.AddComponent<TriggerEvents>();
        }
    }
}

namespace WelbeVel.Tests
{
    /// <summary>
    /// GameTest for the tests that make an Account or ship stats: both subscribe to
    /// SecurePlayerPrefs.OnDataLoaded and never unsubscribe (in the game they live as long as the
    /// app). The public event field is put back as it was, so a later test (the boot) doesn't reach
    /// an Account of this one.
    /// </summary>
    public abstract class ShipsGameTest : GameTest
    {
        private readonly System.Action dataLoadedBefore = SecurePlayerPrefs.OnDataLoaded;

        public override void Dispose()
        {
            base.Dispose();
            SecurePlayerPrefs.OnDataLoaded = dataLoadedBefore;
        }
    }
}
