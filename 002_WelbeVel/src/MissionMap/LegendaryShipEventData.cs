/*
 * Asset for an event legendary ship that holds a player level range and a notification, which it
 * exposes through INotification. It never spawns at startup, and it creates event save data that
 * store their own ship type.
 */
using UnityEngine;

namespace MissionMap
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "LegendaryShipEventData", menuName = "Warships/LegendaryShip/LegendaryShipEventData", order = 1)]
    public class LegendaryShipEventData : LegendaryShipDataBase, INotification
    {
        public WelbeVel.Tools.MinMax PlayerLevel;

        [Header("Notification")]
        public NotificationBase NotificationInfo;
        /// <summary>
        /// Because this returns false, LoadList adds no default record for this ship when none was
        /// saved.
        /// </summary>
        public override bool SpawnOnStartUp {
            get {
                return false;
            }
        }

        public NotificationBase Notification {
            get {
                return NotificationInfo;
            }
        }

        public override LegendaryShipSaveData CreateDefaultSaveData()
        {
            var saveData = new LegendaryShipEventSaveData();
            saveData.SetDefault(this);
            return saveData;
        }
    }
}
