/*
 * Tutorial player that can force a named ship and fixed upgrade values. Spawning uses ShipName
 * when set, else the given ID; CalcUpgrade returns the first matching CustomUpgradeSlot value,
 * falling back to RewardManager's calculation from the ship data and save stats.
 */
using System;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPlayer : Player
{
    [Header("Tutorial Player")]
    public string ShipName;

    public UpgradeSlot[] CustomUpgradeSlot;

    [Serializable]
    public class UpgradeSlot
    {
        public UpgradeSlotType UpgradeSlotType;
        public float value;
    }
    public override void SpawnShip(string ID)
    {
        if(string.IsNullOrEmpty(ShipName))
        {
            base.SpawnShip(ID);
        }
        else
        {
            base.SpawnShip(ShipName);
        }
        
    }

    public override float CalcUpgrade(UpgradeSlotType slotType)
    {
        UpgradeSlot upgrade = Array.Find(CustomUpgradeSlot, a => a.UpgradeSlotType == slotType);
        

        if(upgrade != null)
        {
            return upgrade.value;
        }

        return RewardManager.CalcUpgrade(slotType, PlayerShipData, ShipSaveStats);
    }
}
