/*
 * Save data for event legendary ships that stores the ship type in a serialized field. The base
 * class instead reads the type from the linked asset and ignores writes.
 */
using UnityEngine;
using System.Runtime.Serialization;

namespace MissionMap
{
    [System.Serializable]
    [DataContract]
    public class LegendaryShipEventSaveData : LegendaryShipSaveData
    {
        [DataMember]
        public ShipType _shipType;

        public override ShipType ShipType
        {
            get
            {
                return _shipType;
            }

            set
            {
                _shipType = value;
            }
        }
    }
}
