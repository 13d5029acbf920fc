/*
 * Runs the sea map scene: it keeps a fixed pool of NPC ships that sail between registered
 * settlement and attraction icons, and during a convoy quest it adds an ally ship and a stream of
 * attackers that head for the player. Pooled ships move between npcDespawnedShips and
 * npcSpawnedShips, and every spawn or despawn path also subscribes or unsubscribes the ship's
 * combat trigger and rebuilds shipsInRange. Icons must register through OnRegisterMapIcon before
 * Start runs Initialise, because the route array is first built there. Several coroutines restart
 * themselves in a loop and end when stopSpawning is set or when their stored IEnumerator is
 * stopped.
 */
using UnityEngine;
using static Database;
using System.Collections.Generic;
using System.Collections;
using WelbeVel.Quests;
using UnityEngine.AI;
using WelbeVel.UI;
using WelbeVel.Hub;
using WelbeVel.Analytics;
using WelbeVel.Ads;
using WelbeVel.Pirates.Enums;

namespace MissionMap {
    public class MissionMap : MonoBehaviour {
        public GameObject NPCShipPrefab;
        [SerializeField, Header("Prefab")]
        protected GameObject DeathPilePrefab;
        [SerializeField]
        protected GameObject TreasurePrefab;
        [SerializeField, Header("Locations")]
        protected TreasureLocation[] TreasureLocations;

        /// <summary>
        /// Snapshot of locationsList used for random routes and lookups; it is rebuilt from the
        /// list in Initialise and on each later icon registration.
        /// </summary>
        protected MissionMapLocation[] locations;
        protected List<MissionMapLocation> locationsList = new List<MissionMapLocation>();
        protected GameObject allyShip;
        protected Transform player;
        /// <summary>
        /// Ships currently active on the map. Ships are taken from the front of npcDespawnedShips
        /// and appended here, so the newest spawn is always the last entry.
        /// </summary>
        protected List<GameObject> npcSpawnedShips = new List<GameObject>();

        /// <summary>
        /// Inactive pool ships ready for reuse. Together with npcSpawnedShips it holds the maxShips
        /// pool; the ally ship is kept separately.
        /// </summary>
        protected List<GameObject> npcDespawnedShips = new List<GameObject>();
        public List<GameObject> NpcSpawnedShips {
            get { return npcSpawnedShips; }
        }
        public List<GameObject> NpcDespawnedShips {
            get { return npcDespawnedShips; }
        }

        /// <summary>
        /// Start location index of the previous spawn, so consecutive ships do not leave from the
        /// same place; -1 until the first spawn.
        /// </summary>
        protected int lastSpawnIndex;
        /// <summary>
        /// Compared against a squared distance, so initial ships must be at least 50 units apart
        /// (50 × 50 = 2500).
        /// </summary>
        protected const float SHIP_SPAWN_DISTANCE = 2500f;
        protected const int MAX_PERSUING_SHIPS = 4;
        /// <summary>
        /// Counts pursuers granted by MissionMapEvents_OnRequestPersuingEnemy; the requester must
        /// report despawns to give the slot back.
        /// </summary>
        protected int currentPersuingShips;

        public List<Transform> shipsInRange = new List<Transform>();

        protected int maxShips = 15;
        protected int initialShipSpawns = 10;
        protected bool initialised;
        protected IEnumerator updateQuestRequiredLocations;

        protected bool stopSpawning;

        /// <summary>
        /// Number of convoy attackers still owed for the current convoy quest; SpawnShip keeps that
        /// many pool ships back for them.
        /// </summary>
        protected int reservedAttackers;//almost like queue
        /// <summary>
        /// How many of the reserved attackers AttackingShipsSpawner has started so far.
        /// </summary>
        protected int activeAttackers;
        [System.Serializable]
        protected class TreasureLocation {
            public TreasureID TreasureID;
            public Transform Transform;
        }

        protected class MissionMapLocation {
            public Location Location;
            public Transform Transform;
        }

        /// <summary>
        /// Recreates saved death piles, then places a treasure for each active treasure map that
        /// has a matching entry in TreasureLocations. Maps with no matching entry are skipped
        /// without error.
        /// </summary>
        protected void Awake() {
            Input.multiTouchEnabled = true;
            // Clears the saved flag so the hub is not loaded on the next scene load.
            SecurePlayerPrefs.SetInt("LoadHub", 0);
            currentPersuingShips = 0;

            for (int i = 0; i < Account.Instance.DeathInventoryPileCount; i++) {
                DeathPile _deathPile = Instantiate(DeathPilePrefab).GetComponent<DeathPile>();
                _deathPile.DeathPileInstance = Account.Instance.DeathPilePosition(i);
                _deathPile.transform.position = _deathPile.DeathPileInstance.Position;
            }

            lastSpawnIndex = -1;
            for (int i = Account.Instance.ActiveTreasureMaps.Property.Count - 1; i >= 0; i--) {
                int _index = System.Array.FindIndex(TreasureLocations, x => x.TreasureID == Account.Instance.ActiveTreasureMaps.Property[i]);
                if (_index != -1) {
                    MapTreasure treasure = Instantiate(TreasurePrefab, transform).GetComponent<MapTreasure>();
                    // The treasure is instantiated under this object and then detached, so it ends
                    // up at the scene root and its position below is in world space.
                    treasure.transform.SetParent(null);
                    treasure.transform.position = TreasureLocations[_index].Transform.position;
                    treasure.TreasureID = TreasureLocations[_index].TreasureID;
                }
            }
        }

        private Factions attackerFaction;
        int attackerSpawnLocation;

        SettlementConvoyQuest convoyQuest;
        protected IEnumerator attackingShipsSpawner;

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable, so handlers never fire on a
        /// disabled or destroyed map; pausing the app uses the same handler as losing focus.
        /// </summary>
        protected void OnEnable() {
            MissionMapEvents.OnShipPathComplete += OnShipPathComplete;
            MissionMapEvents.OnRegisterMapIcon += OnRegisterMapIcon;
            MissionMapEvents.OnRequestSettlementLocation += MissionMapEvents_OnRequestSettlementLocation;
            MissionMapEvents.OnRequestPersuingEnemy += MissionMapEvents_OnRequestPersuingEnemy;
            MissionMapEvents.OnDespawnPersuingEnemy += MissionMapEvents_OnDespawnPersuingEnemy;

            MissionMapEvents.OnSpawnConvoyAttackers += MissionMapEvents_OnSpawnConvoyAttackers;
            MissionMapEvents.OnEnterSettlement += MissionMapEvents_OnEnterSettlement;
            MissionMapEvents.OnAbandonConvoyQuest += MissionMapEvents_OnAbandonConvoyQuest;

            EventManager.OnApplicationLostFocus += EventManager_OnApplicationLostFocus;
            EventManager.OnApplicationPaused += EventManager_OnApplicationLostFocus;

            AnalyticsFacilitator.IAPLocation = "MissionMap";
            AnalyticsManager.CreateScreen("MissionMap");
        }

        protected void OnDisable() {
            MissionMapEvents.OnShipPathComplete -= OnShipPathComplete;
            MissionMapEvents.OnRegisterMapIcon -= OnRegisterMapIcon;
            MissionMapEvents.OnRequestSettlementLocation -= MissionMapEvents_OnRequestSettlementLocation;
            MissionMapEvents.OnRequestPersuingEnemy -= MissionMapEvents_OnRequestPersuingEnemy;
            MissionMapEvents.OnDespawnPersuingEnemy -= MissionMapEvents_OnDespawnPersuingEnemy;

            MissionMapEvents.OnSpawnConvoyAttackers -= MissionMapEvents_OnSpawnConvoyAttackers;
            MissionMapEvents.OnEnterSettlement -= MissionMapEvents_OnEnterSettlement;
            MissionMapEvents.OnAbandonConvoyQuest -= MissionMapEvents_OnAbandonConvoyQuest;

            EventManager.OnApplicationLostFocus -= EventManager_OnApplicationLostFocus;
            EventManager.OnApplicationPaused -= EventManager_OnApplicationLostFocus;
        }

        /// <summary>
        /// The player must be fetched before anything can spawn the ally or attackers, which aim at
        /// player.position; Initialise must run before the quest checks so the ship pool and routes
        /// exist when quests react.
        /// </summary>
        protected void Start() {
            player = MissionMapEvents.RequestPlayer();

            Initialise();

            QuestManager.CheckMainQuest();
            QuestManager.CheckStoryQuest();

            InitSettlementQuest();

            if(!stopSpawning) {
                // The running IEnumerator is stored so the loop can be identified; each restart
                // overwrites this field with the newest link.
                StartCoroutine(updateQuestRequiredLocations = UpdateQuestRequiredLocations());
            }

            if(!Account.Instance.SessionStarted)
                EventManager.SessionStart();

            Debug.Log("EnemyShipData of last battle/mission is now null: " + (PlayerData.CurrentEnemy == null));
        }

        /// <summary>
        /// Re-evaluates quest requirements every 3 real seconds, so it keeps running while
        /// Time.timeScale is 0. Each pass starts a fresh copy of itself rather than looping, and
        /// the chain ends as soon as stopSpawning is seen.
        /// </summary>
        protected IEnumerator UpdateQuestRequiredLocations() {
            if(!stopSpawning) {
                yield return new WaitForSecondsRealtime(3f);

                QuestManager.ClearRequirements();
                QuestManager.HandleRequirements();
                HubEvents.QuestListUpdated();

                StartCoroutine(updateQuestRequiredLocations = UpdateQuestRequiredLocations());
            }
        }

        /// <summary>
        /// Builds the route array from icons registered so far and fills the pool with maxShips
        /// (15) inactive ships, each registered with MissionMapEvents. The separate ally ship is
        /// also created inactive.
        /// </summary>
        protected void Initialise() {
            locations = locationsList.ToArray();
            npcDespawnedShips = new List<GameObject>();

            Transform[] spawnPoints = new Transform[maxShips];
            for(int i = 0; i < maxShips; i++) {
                npcDespawnedShips.Add(Instantiate(NPCShipPrefab, transform));
                npcDespawnedShips[i].transform.SetParent(null);
                spawnPoints[i] = npcDespawnedShips[i].transform;
                npcDespawnedShips[i].SetActive(false);
                MissionMapEvents.RegisterShip(npcDespawnedShips[i].transform);
            }

            allyShip = Instantiate(NPCShipPrefab, transform);
            allyShip.name = "AllyShip";
            allyShip.transform.SetParent(null);
            allyShip.SetActive(false);


            if(!stopSpawning) {
                // Started by name, unlike the other coroutines; SpawnInitialShips needs at least
                // initialShipSpawns (10) ships in the pool, which maxShips (15) provides.
                StartCoroutine("SpawnInitialShips");
                StartCoroutine("ShipSpawnDelay");
            }

            initialised = true;
        }

        /// <summary>
        /// Notifies every quest that the map was entered, walking the list backwards.
        /// </summary>
        protected void InitSettlementQuest() {
            for(int i = QuestManager.Quests.Count - 1; i >= 0; i--) {
                if(QuestManager.Quests[i] != null && QuestManager.Quests[i] != null) {
                    QuestManager.Quests[i].QuestData.EnterMissionMap();
                }
            }
        }

        /// <summary>
        /// Tries one ordinary spawn every 3 to 6 scaled seconds; the chain stops once stopSpawning
        /// is set.
        /// </summary>
        protected IEnumerator ShipSpawnDelay() {
            yield return new WaitForSeconds(Random.Range(3f, 6f));
            if(!stopSpawning) {
                StartCoroutine(SpawnShip());
                StartCoroutine(ShipSpawnDelay());
            }
        }

        /// <summary>
        /// Sends the front pool ship on a random route between two locations. It only spawns while
        /// the pool holds more ships than attackers still owed, e.g. 5 pooled, 4 reserved and 1
        /// active gives 5 &gt; 3 and a spawn, but with 3 pooled 3 &gt; 3 fails and the ship stays
        /// in the pool.
        /// </summary>
        protected IEnumerator SpawnShip() {
            int remainingShips = npcDespawnedShips.Count;
            if(remainingShips > reservedAttackers - activeAttackers) {
                npcSpawnedShips.Add(npcDespawnedShips[0]);
                npcDespawnedShips.RemoveAt(0);

                // Both indices start equal so the second loop always picks a distinct end.
                int randomEnd = Random.Range(0, locations.Length);
                int randomStart = randomEnd;

                // make sure it doesn't start or end on the same place as the last time
                while(lastSpawnIndex == randomStart) {
                    randomStart = Random.Range(0, locations.Length);
                }

                while(randomEnd == randomStart) {
                    randomEnd = Random.Range(0, locations.Length);
                }


                lastSpawnIndex = randomStart;

                // Yaw from start to end: Atan2(dx, dz) measures from +z, so a destination due east
                // (dx 10, dz 0) gives 90 degrees.
                float startAngle = Mathf.Atan2(locations[randomEnd].Transform.position.x - locations[randomStart].Transform.position.x, locations[randomEnd].Transform.position.z - locations[randomStart].Transform.position.z) * Mathf.Rad2Deg;

                MapShip ship = npcSpawnedShips[npcSpawnedShips.Count - 1].GetComponent<MapShip>();
                ship.ShipData = MissionMapShipData.GenerateShip();
                ship.AlwaysPersue = false;
                ship.SetAlly(false);
                ship.SpawnShip();


                ship.transform.position = locations[randomStart].Transform.position;
                ship.transform.eulerAngles = new Vector3(0f, startAngle, 0f);
                ship.Rigidbody.velocity = Vector3.zero;
                ship.PlaySpawnAnimation();
                TriggerObject shipTrigger = ship.CombatTrigger;
                // Trigger events are hooked on every spawn, so every path that returns the ship to
                // the pool must unhook them to avoid duplicate handlers on reuse.
                shipTrigger.OnTriggerEnterEvent += OnShipTriggerEnter;
                shipTrigger.OnTriggerEmptyEvent += OnShipTriggerEmpty;

                //force fixed update computations//prevent ship triggering collider and falling off the map
                yield return null;

                ship.gameObject.SetActive(true);
                // The target is set only after activation, one frame after the ship was
                // positioned.
                ship.SetTarget(locations[randomEnd].Transform.position);
            }
        }

        /// <summary>
        /// Places the convoy ally at a random point within 125 units of the player on the XZ plane,
        /// snapped to the nearest NavMesh point within 1000 units if one is found, facing the
        /// player's heading and steering toward the player's current position.
        /// </summary>
        protected IEnumerator SpawnAllyShip() {
            MapShip ship = allyShip.GetComponent<MapShip>();
            ship.ShipData = PlayerData.CurrentAlly;
            ship.AlwaysPersue = false;
            ship.SetAlly(true);
            ship.SpawnShip();

            Vector2 randomPos = Random.insideUnitCircle * 125f;
            Vector3 randomPos3D = player.position + new Vector3(randomPos.x, 0f, randomPos.y);

            NavMeshHit navHit;
            if(NavMesh.SamplePosition(randomPos3D, out navHit, 1000f, NavMesh.AllAreas)) {
                randomPos3D = navHit.position;
            }

            ship.transform.position = randomPos3D;
            ship.transform.eulerAngles = player.eulerAngles;
            ship.Rigidbody.velocity = Vector3.zero;
            ship.SkipSpawnAnimation();

            //force fixed update computations//prevent ship triggering collider and falling off the map
            yield return null;

            ship.gameObject.SetActive(true);
            ship.SetTarget(player.position);

            // Registered only after it is active, so listeners receive a ship that already has its
            // data and position.
            MissionMapEvents.RegisterAlly(allyShip.transform);
        }

        /// <summary>
        /// Spawns one convoy attacker at the delivery location chosen in
        /// MissionMapEvents_OnSpawnConvoyAttackers, facing and targeting where the player is at
        /// this moment. AlwaysPersue marks it so DespawnConvoyAttackers can pick it out later;
        /// nothing happens if the pool is empty.
        /// </summary>
        protected IEnumerator SpawnAttackingShip() {
            int remainingShips = npcDespawnedShips.Count;
            if(remainingShips == 0) {
                yield break;
            }

            npcSpawnedShips.Add(npcDespawnedShips[0]);
            npcDespawnedShips.RemoveAt(0);

            int randomStart = attackerSpawnLocation;

            float startAngle = Mathf.Atan2(player.position.x - locations[randomStart].Transform.position.x, player.position.z - locations[randomStart].Transform.position.z) * Mathf.Rad2Deg;

            MapShip ship = npcSpawnedShips[npcSpawnedShips.Count - 1].GetComponent<MapShip>();
            ship.ShipData = MissionMapShipData.GenerateShip(attackerFaction);
            ship.AlwaysPersue = true;
            ship.SetAlly(false);
            ship.SpawnShip();

            ship.transform.position = locations[randomStart].Transform.position;
            ship.transform.eulerAngles = new Vector3(0f, startAngle, 0f);
            ship.Rigidbody.velocity = Vector3.zero;
            ship.PlaySpawnAnimation();
            TriggerObject shipTrigger = ship.CombatTrigger;
            shipTrigger.OnTriggerEnterEvent += OnShipTriggerEnter;
            shipTrigger.OnTriggerEmptyEvent += OnShipTriggerEmpty;

            //force fixed update computations//prevent ship triggering collider and falling off the map
            yield return null;

            ship.gameObject.SetActive(true);
            ship.SetTarget(player.position);
        }

        /// <summary>
        /// Fills the map at scene start with initialShipSpawns ships already partway along random
        /// routes, so the sea is not empty at first. Each ship retries route and position until it
        /// is at least 50 units from every ship placed before it.
        /// </summary>
        protected IEnumerator SpawnInitialShips() {
            int[] randomStart = new int[initialShipSpawns];
            int[] randomEnd = new int[initialShipSpawns];

            for(int i = 0; i < initialShipSpawns; i++) {
                npcSpawnedShips.Add(npcDespawnedShips[0]);
                npcDespawnedShips.RemoveAt(0);

                MapShip ship = npcSpawnedShips[npcSpawnedShips.Count - 1].GetComponent<MapShip>();

                bool spawnFailed = true;
                while(spawnFailed) {
                    spawnFailed = false;
                    // Start and end begin equal so the end loop below always forces a distinct
                    // destination.
                    randomStart[i] = randomEnd[i] = Random.Range(0, locations.Length);

                    // make sure it doesn't start or end on the same place as the last time
                    while(lastSpawnIndex == randomStart[i]) {
                        randomStart[i] = Random.Range(0, locations.Length);
                    }

                    while(randomEnd[i] == randomStart[i]) {
                        randomEnd[i] = Random.Range(0, locations.Length);
                    }

                    ship.MoveToRandomPointOnPath(locations[randomStart[i]].Transform.position, locations[randomEnd[i]].Transform.position);

                    // Only ships placed earlier in this loop (indices below i) are checked; a
                    // single close one marks the attempt as failed.
                    for(int j = 0; j < i; j++) {
                        if(Vector3.SqrMagnitude(npcSpawnedShips[j].transform.position - ship.transform.position) < SHIP_SPAWN_DISTANCE) {
                            spawnFailed = true;
                        }
                    }

                    if(spawnFailed) {
                        ship.MoveToRandomPointOnPath(locations[randomStart[i]].Transform.position, locations[randomEnd[i]].Transform.position);
                    }
                }


                lastSpawnIndex = randomStart[i];
                ship.ShipData = MissionMapShipData.GenerateShip();
                ship.SpawnShip();

                ship.Rigidbody.velocity = Vector3.zero;

                // Ships appear in place without the spawn animation since they are meant to be
                // already at sea.
                ship.SkipSpawnAnimation();

                TriggerObject shipTrigger = ship.CombatTrigger;
                shipTrigger.OnTriggerEnterEvent += OnShipTriggerEnter;
                shipTrigger.OnTriggerEmptyEvent += OnShipTriggerEmpty;
            }

            //force fixed update computations//prevent ship triggering collider and falling off the map
            yield return null;
            // Activation waits for a single shared frame after all ships are placed; the stored
            // end indices give each ship its destination.
            for(int i = 0; i < initialShipSpawns; i++) {
                MapShip ship = npcSpawnedShips[i].GetComponent<MapShip>();
                ship.gameObject.SetActive(true);
                ship.SetTarget(locations[randomEnd[i]].Transform.position);
            }
        }

        /// <summary>
        /// Sets the flag that every self-restarting spawn and quest loop checks before continuing,
        /// so those loops end at their next pass.
        /// </summary>
        public void StopSpawning() {
            stopSpawning = true;

            StopCoroutine("UpdateQuestRequiredLocations");
            StopCoroutine("SpawnInitialShips");
            StopCoroutine("ShipSpawnDelay");
        }

        /// <summary>
        /// Returns every active NPC ship to the pool; the ally ship is not touched.
        /// </summary>
        public void StopAndDisableAllShips() {
            StopSpawning();

            foreach(GameObject ship in npcSpawnedShips) {
                ship.SetActive(false);
                npcDespawnedShips.Add(ship);
            }

            // NpcSpawnedShips returns the same list that was just iterated, so clearing it after
            // the loop empties npcSpawnedShips.
            NpcSpawnedShips.Clear();
        }

        /// <summary>
        /// Rebuilds shipsInRange from scratch with every active ship whose combat trigger currently
        /// holds something. A new list is created each time, so a list obtained earlier is not
        /// changed afterwards.
        /// </summary>
        protected void OnShipTriggerEnter() {
            shipsInRange = new List<Transform>();

            for(int i = 0; i < npcSpawnedShips.Count; i++) {
                TriggerObject shipTrigger = npcSpawnedShips[i].GetComponent<MapShip>().CombatTrigger;

                if(!shipTrigger.IsEmpty) {
                    shipsInRange.Add(npcSpawnedShips[i].transform);
                }
            }
        }

        /// <summary>
        /// Same rebuild as OnShipTriggerEnter, but skips null entries in the spawned list.
        /// </summary>
        protected void OnShipTriggerEmpty() {
            shipsInRange = new List<Transform>();

            for(int i = 0; i < npcSpawnedShips.Count; i++) {
                if(npcSpawnedShips[i] != null) {
                    TriggerObject shipTrigger = npcSpawnedShips[i].GetComponent<MapShip>().CombatTrigger;

                    if(!shipTrigger.IsEmpty) {
                        shipsInRange.Add(npcSpawnedShips[i].transform);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a ship that reached its destination to the pool and immediately tries to spawn a
        /// replacement, so the ship count stays roughly steady. The method returns right after the
        /// match because the list it is iterating was just changed.
        /// </summary>
        protected void OnShipPathComplete(Transform ship) {
            for(int i = 0; i < npcSpawnedShips.Count; i++) {
                if(ship == npcSpawnedShips[i].transform) {
                    TriggerObject shipTrigger = npcSpawnedShips[i].GetComponent<MapShip>().CombatTrigger;
                    shipTrigger.OnTriggerEnterEvent -= OnShipTriggerEnter;
                    shipTrigger.OnTriggerEmptyEvent -= OnShipTriggerEmpty;

                    npcSpawnedShips[i].SetActive(false);
                    npcDespawnedShips.Add(npcSpawnedShips[i]);
                    npcSpawnedShips.RemoveAt(i);
                    StartCoroutine(SpawnShip());

                    // Refreshed after removal so the finished ship no longer appears in
                    // shipsInRange.
                    OnShipTriggerEmpty();

                    return;
                }
            }
        }

        /// <summary>
        /// Only attraction and settlement icons become route points; other icon types are ignored.
        /// Icons registered before Initialise are added to the array there.
        /// </summary>
        protected void OnRegisterMapIcon(Transform iconTransform, Location location, Vector2 offset) {
            if(location.LocationType == LocationType.Attraction || location.LocationType == LocationType.Settlement) {
                MissionMapLocation newLocation = new MissionMapLocation();
                newLocation.Location = location;
                newLocation.Transform = iconTransform;
                locationsList.Add(newLocation);

                if(initialised) {
                    locations = locationsList.ToArray();
                }
            }
        }

        /// <summary>
        /// Frees a pursuer slot; the counter has no lower bound, so each decrement must match a
        /// granted request.
        /// </summary>
        protected void MissionMapEvents_OnDespawnPersuingEnemy() {
            currentPersuingShips--;
        }

        /// <summary>
        /// Grants a pursuit slot while fewer than MAX_PERSUING_SHIPS (4) are taken and counts it;
        /// otherwise refuses without changing the count.
        /// </summary>
        protected bool MissionMapEvents_OnRequestPersuingEnemy() {
            if(currentPersuingShips < MAX_PERSUING_SHIPS) {
                currentPersuingShips++;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Starts the convoy phase: frees enough ordinary ships so the pool can supply every
        /// attacker, reserves that many, records the quest and its enemy faction, then launches the
        /// ally and the attacker loop.
        /// </summary>
        protected void MissionMapEvents_OnSpawnConvoyAttackers(SettlementConvoyQuest _convoyQuest) {
            int convoyAttackers = PlayerData.RemainingConvoySpawns;
            int totalShips = npcSpawnedShips.Count;
            //clean up extra spawns for better performance
            var startPoint = Mathf.Max(totalShips - Mathf.Max(convoyAttackers - npcDespawnedShips.Count,0),0);
            for(int i = totalShips - 1; i >= startPoint; i--) {
                MapShip ship = npcSpawnedShips[i].GetComponent<MapShip>();
                TriggerObject shipTrigger = ship.CombatTrigger;
                shipTrigger.OnTriggerEnterEvent -= OnShipTriggerEnter;
                shipTrigger.OnTriggerEmptyEvent -= OnShipTriggerEmpty;

                ship.ForceDespawn();
                npcSpawnedShips[i].SetActive(false);
                npcDespawnedShips.Add(npcSpawnedShips[i]);
                npcSpawnedShips.RemoveAt(i);
                OnShipTriggerEmpty();
            }

            reservedAttackers = convoyAttackers;
            activeAttackers = 0;
            attackerFaction = _convoyQuest.EnemyFaction;
            convoyQuest = _convoyQuest;

            // Attackers come from the convoy's delivery location; if no icon matches, index 0 is
            // used and an error is logged.
            attackerSpawnLocation = System.Array.FindIndex(locations, x => x.Location.LocationID == _convoyQuest.DeliveryLocation);
            if(attackerSpawnLocation == -1) {
                attackerSpawnLocation = 0;
                Debug.LogError("Delivery location not found!");
            }

            StartCoroutine(SpawnAllyShip());
            StartCoroutine(attackingShipsSpawner = AttackingShipsSpawner());
        }

        /// <summary>
        /// Each pass starts one attacker while fewer than reserved have been started, then waits 5
        /// to 8 seconds and restarts itself. The chain does not end by itself; ClearConvoyQuest
        /// stops it through the stored IEnumerator, which is why each restart overwrites
        /// attackingShipsSpawner.
        /// </summary>
        protected IEnumerator AttackingShipsSpawner() {
            if(activeAttackers < reservedAttackers) {
                StartCoroutine(SpawnAttackingShip());
                activeAttackers++;
            }
            yield return new WaitForSeconds(Random.Range(5f, 8f));
            StartCoroutine(attackingShipsSpawner = AttackingShipsSpawner());
        }

        /// <summary>
        /// Looks up the icon transform of a location by ID; callers receive null and an error is
        /// logged when no registered icon matches.
        /// </summary>
        protected Transform MissionMapEvents_OnRequestSettlementLocation(LocationID locationID) {
            int _index = -1;
            if(( _index = System.Array.FindIndex(locations, x => x.Location.LocationID == locationID))!=-1) {
                return locations[_index].Transform;
            } else {
                Debug.LogError("Could not find location: " + locationID.ToString() + ", returning null");
                return null;
            }
        }

        /// <summary>
        /// Arriving at the convoy's delivery settlement completes the convoy; the ally and
        /// attackers are cleared before the quest is told its tasks are done. Entering any other
        /// settlement, or having no convoy, does nothing.
        /// </summary>
        protected void MissionMapEvents_OnEnterSettlement(LocationID settlement, ShopData item2) {
            if(convoyQuest != null && settlement == convoyQuest.DeliveryLocation) {
                ClearConvoyQuest();
                QuestManager.GetCurrentSettlementQuestData().QuestData.OnQuestTasksComplete();
            }
        }

        protected void MissionMapEvents_OnAbandonConvoyQuest() {
            ClearConvoyQuest();
        }

        /// <summary>
        /// Removes the ally and all convoy attackers, clears the active quest so later settlement
        /// entries are ignored, and stops the attacker loop if it was started.
        /// </summary>
        protected void ClearConvoyQuest() {
            allyShip.GetComponent<MapShip>().ForceDespawn();
            allyShip.SetActive(false);
            MissionMapEvents.DespawnAlly(allyShip.transform);
            convoyQuest = null;

            DespawnConvoyAttackers();
            if (attackingShipsSpawner != null)
            {
                StopCoroutine(attackingShipsSpawner);
            }
        }

        /// <summary>
        /// Zeroing the reservation first lets SpawnShip use the whole pool again. Only ships
        /// flagged AlwaysPersue, the attackers, are removed; the list is walked backwards because
        /// entries are removed while iterating.
        /// </summary>
        protected void DespawnConvoyAttackers() {
            reservedAttackers = 0;
            activeAttackers = 0;

            for(int i = npcSpawnedShips.Count - 1; i >= 0; i--) {
                MapShip ship = npcSpawnedShips[i].GetComponent<MapShip>();

                if(ship.AlwaysPersue) {
                    TriggerObject shipTrigger = ship.CombatTrigger;
                    shipTrigger.OnTriggerEnterEvent -= OnShipTriggerEnter;
                    shipTrigger.OnTriggerEmptyEvent -= OnShipTriggerEmpty;

                    // Listeners are told before the ship is despawned and returned to the pool.
                    MissionMapEvents.DespawnConvoyAttacker(ship.transform);

                    ship.ForceDespawn();
                    npcSpawnedShips[i].SetActive(false);
                    npcDespawnedShips.Add(npcSpawnedShips[i]);
                    npcSpawnedShips.RemoveAt(i);
                    OnShipTriggerEmpty();
                }
            }
        }

        /// <summary>
        /// Opens the settings menu as a pause screen when focus is lost or the app is paused, but
        /// only if time is still running and no video ad is playing.
        /// </summary>
        private void EventManager_OnApplicationLostFocus() {
            if(Time.timeScale > 0f && !VideoAdHandler.WachtingAd) {
                MenuManager.Instance.OpenMenu("Global/Settings", true, true);
            }
        }
    }
}
