/*
 * A group of location transforms of which only a chosen subset stays active. DisableLocations
 * records the active indices and hides the rest. Start then adds a SettlementMissionMapLocation to
 * each active one and passes its index. That component takes over the MapLocation setup:
 * Initialise(int) builds a fixed Story_Quest location with a 50-unit trigger and the custom quest
 * icon. Entering it, or calling ForceEnterLocation, saves the player's map pose and reports the
 * group index.
 */
using System;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;

namespace MissionMap {
    public class SettlementMissionLocationGroup : MonoBehaviour {

        [SerializeField]private Transform[] LocationGroup;
        private List<int> activeLocations;
        public int Amount { get { return LocationGroup.Length; } }

        private void Start() {
            for (int i = 0; i < LocationGroup.Length; i++) {
                // DisableLocations must run before Start, because activeLocations is read here
                // without a null check.
                if (activeLocations.Contains(i)) {
                    SettlementMissionMapLocation settlementMissionLocation = LocationGroup[i].gameObject.AddComponent<SettlementMissionMapLocation>();
                    settlementMissionLocation.Initialise(i);
                } else {
                    LocationGroup[i].gameObject.SetActive(false);
                }
            }
        }

        public void DisableLocations(List<int> _activeLocations) {
            activeLocations = _activeLocations;
            for (int i = 0; i < LocationGroup.Length; i++) {
                if (activeLocations.Contains(i)) {
                    continue;
                }
                LocationGroup[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A location added at runtime by the group. Its inherited MapLocation Start still runs,
    /// including the NavMesh snap for non-island types.
    /// </summary>
    public class SettlementMissionMapLocation : MapLocation {

        public int GroupIndex;

        protected override void PlayerTriggerEnter() {
            Transform playerPosition = MissionMapEvents.RequestPlayer();
            PlayerData.MapLocation = playerPosition.position;
            PlayerData.MapRotation = playerPosition.eulerAngles;

            MissionMapEvents.EnterSettlementMissionLocation(GroupIndex);
        }

        /// <summary>
        /// The same effect as a trigger entry, without needing the player in the trigger or the
        /// isTargeted check.
        /// </summary>
        public void ForceEnterLocation() {
            
            Transform playerPosition = MissionMapEvents.RequestPlayer();
            PlayerData.MapLocation = playerPosition.position;
            PlayerData.MapRotation = playerPosition.eulerAngles;
            MissionMapEvents.EnterSettlementMissionLocation(GroupIndex);
                
        }

        /// <summary>
        /// Left empty because the inherited Start calls this after the group has already called
        /// Initialise(int). Running a second setup would add another trigger and registration.
        /// </summary>
        public override void Initialise() {
            
        }

        public virtual void Initialise(int groupIndex) {
            GroupIndex = groupIndex;
            trigger = gameObject.AddComponent<TriggerObject>();
            // Fixed radius of 50, independent of icon size.
            trigger.SetRadius(50);
            trigger.SetLayer(LayerMask.NameToLayer(TRIGGER_LAYER));
            trigger.OnTriggerEnterEvent += TriggerEnter;
            trigger.OnTriggerEmptyEvent += TriggerEmpty;

            newLoc = new Database.Location();
            newLoc.LocationID = LocationID.Story_Quest;
            newLoc.IconSize = MapIconSize.IconMedium;
            newLoc.ShopData = null;
            newLoc.ConstantQuestRequirement = true;
            newLoc.MapIconPrefab = null;
            newLoc.SpriteIcon = Singleton<Database>.Instance.GetQuestIcon(WelbeVel.Quests.QuestType.Custom, false);
            // Registered with no screen offset and no icon prefab, so only the sprite icon
            // identifies it.
            MissionMapEvents.RegisterMapIcon(this.transform, newLoc, Vector2.zero);
            initialised = true;
        }
    }
}
