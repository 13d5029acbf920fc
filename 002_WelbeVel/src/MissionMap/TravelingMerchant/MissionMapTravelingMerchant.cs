/*
 * Keeps a single traveling merchant ship on the mission map in step with a schedule persisted in
 * SecurePlayerPrefs. Start loads that schedule and then polls TryToSpawnTravelingMerchant every
 * 0.3 seconds. Each poll advances the schedule, saves it when it changed, and spawns or re-places
 * the ship when the schedule is active and no enabled ship exists. A spawn takes a random child of
 * LegendaryShipsSpawn as its start point and that child's own children as waypoints. When
 * CanShowDialogue is set, it also queues a dialogue one second later that pans the main camera to
 * the ship and back to the player.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    public class MissionMapTravelingMerchant : MonoBehaviour
    {
        [Header("Legendary Ships")]
        public TravelingMerchantMapShip NPCShipPrefab;
        public Transform LegendaryShipsSpawn;

        public ShipType shipType;

        public bool CanShowDialogue;
        public DialogueData[] Dialogues;

        /// <summary>
        /// The same instance is handed to the ship and its ship data in SpawnTravelingMerchant, so
        /// UpdateTime calls made from the ship's Update change the object this component saves.
        /// </summary>
        protected TravelingMerchantSaveData _saveData;
        /// <summary>
        /// Pool of unused spawn points: refilled from LegendaryShipsSpawn only when empty and
        /// drained by one per spawn, so no point repeats until all have been taken.
        /// </summary>
        protected List<Transform> _legendaryShipLocations = new List<Transform>();
        protected TravelingMerchantMapShip _currentlegendaryShip;
        protected Tween _dialogueDelay;
        /// <summary>
        /// Static, so it is shared by every instance; set by ShowDialogue and cleared only when
        /// UpdateTime reports a schedule change, which limits the dialogue to once per change.
        /// </summary>
        protected static bool _disableDialogue;

        protected void Start()
        {
            Load();
            // Clears the merchant entry from the notification log at startup when the schedule
            // window is not open.
            if (!_saveData.Active())
            {
                NotificationLogUI.RemoveNotification("TravelingMerchant");
            }

            // InvokeRepeating looks the method up by this string, so renaming
            // TryToSpawnTravelingMerchant without updating it stops the polling.
            InvokeRepeating("TryToSpawnTravelingMerchant", 0f, 0.3f);
        }

        protected void TryToSpawnTravelingMerchant()
        {
            // UpdateTime returns true when a window opens or closes; saving then persists the new
            // EndTime or NextSpawnTime, and clearing the flag lets the next spawn show its
            // dialogue.
            if (_saveData.UpdateTime())
            {
                Save();
                _disableDialogue = false;
            }
            // The ship deactivates itself after its despawn tween, which makes isActiveAndEnabled
            // false; SpawnTravelingMerchant then reuses that instance instead of creating another.
            if (_currentlegendaryShip == null || (_currentlegendaryShip != null && !_currentlegendaryShip.isActiveAndEnabled))
            {
                if (_saveData.Active())
                {
                    SpawnTravelingMerchant();
                }
            }
        }

        protected virtual void OnDestroy()
        {
            if (_dialogueDelay != null)
            {
                _dialogueDelay.Kill();
            }

            if (_currentlegendaryShip != null)
            {
                Destroy(_currentlegendaryShip.gameObject);
            }
        }

        /// <summary>
        /// Returns a random spawn point and removes it from the pool; logs an error and returns
        /// null when the spawn parent has no children.
        /// </summary>
        protected Transform GetRandomLegendaryShipLocation()
        {
            if (_legendaryShipLocations.Count == 0)
            {
                for (int i = 0; i < LegendaryShipsSpawn.childCount; i++)
                {
                    _legendaryShipLocations.Add(LegendaryShipsSpawn.GetChild(i));
                }
            }
            if (_legendaryShipLocations.Count == 0)
            {
                Debug.LogError("Legendary ShipsLocations Parent does not have any child objects");
                return null;
            }

            // The integer Random.Range excludes its upper bound, so the index is already 0 to
            // Count-1 and Mathf.Min only clamps; with 3 points the result is 0, 1 or 2.
            var randomIndex = Mathf.Min(Random.Range(0, _legendaryShipLocations.Count), _legendaryShipLocations.Count - 1);
            var loc = _legendaryShipLocations[randomIndex];
            _legendaryShipLocations.RemoveAt(randomIndex);
            return loc;
        }

        /// <summary>
        /// Collects world positions of the direct children in hierarchy order; a spawn point with
        /// no children gives an empty list.
        /// </summary>
        public List<Vector3> GetWayPoints(Transform trans)
        {
            var list = new List<Vector3>();
            for (int i = 0; i < trans.childCount; i++)
            {
                list.Add(trans.GetChild(i).position);
            }
            return list;
        }

        /// <summary>
        /// Editor-only entry that replaces the schedule with an all-default one and spawns. On the
        /// next poll UpdateTime sees NextSpawnTime 0 in the past with no end time, opens a
        /// five-hour window, and the new schedule is saved.
        /// </summary>
        [ContextMenu("Spawn Traveling Merchant")]
        public void SpawnRandomTravelingMerchant()
        {
            _saveData = new TravelingMerchantSaveData();
            SpawnTravelingMerchant();
        }

        public void SpawnTravelingMerchant()
        {
            // Each spawn builds fresh ship data tied to the shared schedule, so the ship's Update
            // checks the same window this component polls.
            var shipData = new TravelingMerchantShipData(shipType);
            shipData.SaveData = _saveData;

            var location = GetRandomLegendaryShipLocation();

            // The prefab is instantiated only on the first spawn; later spawns move and
            // reinitialise the same instance.
            if (_currentlegendaryShip == null)
            {
                var ins = Instantiate(NPCShipPrefab.gameObject);
                ins.name = "TravelingMerchant";
                _currentlegendaryShip = ins.transform.GetComponent<TravelingMerchantMapShip>();
            }
            _currentlegendaryShip.SaveData = _saveData;
            _currentlegendaryShip.transform.position = location.position;
            _currentlegendaryShip.transform.rotation = location.rotation;

            _currentlegendaryShip.ShipData = shipData;
            _currentlegendaryShip.SetWaypoints(GetWayPoints(location));
            _currentlegendaryShip.SetAlly(false);
            _currentlegendaryShip.Islegendary = true;
            _currentlegendaryShip.SpawnShip();
            _currentlegendaryShip.PlaySpawnAnimation();
            _currentlegendaryShip.gameObject.SetActive(true);
            MissionMapEvents.RegisterShip(_currentlegendaryShip.transform);
            if (CanShowDialogue)
            {
                // SetUpdate(true) runs the delay on unscaled time so it fires even with timeScale
                // at zero; the tween is kept so OnDestroy can kill it.
                _dialogueDelay = DOVirtual.DelayedCall(1f, ShowDialogue).SetUpdate(true);
            }
        }

        public virtual void ShowDialogue()
        {
            // The flag is set before the camera sequence starts, so a second call before the next
            // schedule change returns here.
            if (Dialogues.Length == 0 || _disableDialogue)
            {
                return;
            }
            _disableDialogue = true;

            int randomIndex = Mathf.Min(Random.Range(0, Dialogues.Length), Dialogues.Length - 1);

            var cam = Camera.main.GetComponent<MissionMapCamera>();
            var player = FindObjectOfType<PlayerMapShip>();

            // Camera sequence: pan to the ship, show the dialogue, then pan back to the player
            // ship found at call time and hand the camera target to the player.
            if (cam != null)
            {

                cam.MoveToTarget(_currentlegendaryShip.transform, () =>
                {
                    DialogueText.ShowDialogue(Dialogues[randomIndex], null, () =>
                    {
                        cam.MoveToTarget(player.transform, () =>
                        {
                            MissionMapEvents.SetCameraTarget(CameraTarget.Player);
                        });
                    });
                });
            }
        }

        public virtual void Load()
        {
            // When deserialization yields null, a new schedule is created whose first spawn is one
            // minute from now.
            _saveData = SerializeToString.JsonDeserializeFromString<TravelingMerchantSaveData>(SecurePlayerPrefs.GetString("TravelingMerchantSaveData", string.Empty), TypeNameHandling.Auto) ?? new TravelingMerchantSaveData(1);
        }

        public virtual void Save()
        {
            // Uses the same TypeNameHandling.Auto setting as Load so the stored string reads back
            // with matching type handling.
            SecurePlayerPrefs.SetString("TravelingMerchantSaveData", SerializeToString.JsonSerializeToString(_saveData, TypeNameHandling.Auto));
        }
    }
}
