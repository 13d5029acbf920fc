using System;
using System.Collections.Generic;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Price factor of one upgrade slot at the shipyard. UpgradeItemUI multiplies it into the
    /// upgrade cost, so a higher shipyard level can make upgrades cheaper or dearer.
    /// </summary>
    [Serializable]
    public class ShipyardStats
    {
        public UpgradeSlotType SlotType;
        public float Price = 1f;
    }

    /// <summary>
    /// Shipyard tab of one shipyard level: the price factor of every upgrade slot.
    /// </summary>
    public class ShipyardData : MenuTab
    {
        public List<ShipyardStats> Upgrades = new List<ShipyardStats>();

        /// <summary>
        /// A slot not listed costs the plain price (factor 1).
        /// </summary>
        public ShipyardStats GetUpgrade(UpgradeSlotType slotType)
        {
            ShipyardStats stats = Upgrades.Find(a => a.SlotType == slotType);
            return stats ?? new ShipyardStats() { SlotType = slotType };
        }
    }
}
