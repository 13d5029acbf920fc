/*
 * Builds a traveling merchant's map ship entry at level zero, with no faction, one crew and empty
 * cargo, and takes its display name from the database ship data for the given type.
 */
using WelbeVel;
using WelbeVel.Pirates.Enums;

namespace MissionMap.TravelingMerchant
{
    public class TravelingMerchantShipData : global::MissionMap.EnemyShipData
    {
        public TravelingMerchantSaveData SaveData;

        public TravelingMerchantShipData(ShipType shipType) : base(0, false)
        {
            Level = 0;
            Faction = Factions.None;
            Name = Database.Instance.GetShipData(shipType.ToString()).UIFriendlyName;
            LocalisedName = false;
            ShipType = shipType;
            CrewAmount = 1;
            LevelBarAmount = 1f;
            Experience = 0;

            Cargo = new InventoryItem[0];
        }
    }
}
