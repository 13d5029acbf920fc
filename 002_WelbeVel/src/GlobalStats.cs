/*
 * Holds game balance values in a ScriptableObject asset and offers lookups that tolerate empty or
 * missing data. The level lookups clamp the level into the array's range, so a level past either
 * end reads the nearest end entry. The type lookups return the first entry whose type matches, or
 * a default when none does.
 */
using System;
using UnityEngine;
using WelbeVel.Tools;

[Serializable, CreateAssetMenu(fileName = "GlobalStats", menuName = "Warships/GlobalStats", order = 1)]
public class GlobalStats : ScriptableObject
{
    public ItemStats[] ItemStats;

    [Header("Global Upgrade Values")]
    public float[] GlobalUpgradeValues;

    public AnimationCurve Affinity;

    public const int MaxUpgradeLevel = 4;

    public StructureExperience[] StructureStats = new StructureExperience[] { };

    [Header("Tavern")]
    public int CommanderPrice;
    public MinMax CrewPrice;
    public float CrewSpeedBonus = 10;
    public float CrewReloadBonus = 10;


    [Header("Atelier")]
    public float FlagsMaxPrice;
    public float SailsMaxPrice;
    public float SailsUpgradeMaxPrice;
    public float SailsUpgradeStrength;

    [Header("BlackSmith")]
    public float AmmoMaxPrice;
    public float GunsMaxUpgradePrice;
    public float GunsUpgradeStrength;

    [Header("Warehouse")]
    public MinMax WarehouseMaxStackSize;

    [Header("ShipYard")]
    public MinMax ShipInventorySpace;
    public int CombinedPurchaseCost;
    public AnimationCurve UpgradeCurve;

    public ShipStatistics[] ShipStats;

    [Header("Market")]
    public int StackMinutes = 60;
    public int GlobalStackSize = 250;

    public float GetStructureExperience(int level)
    {
        // Clamping means level -1 reads index 0, and level 9 with three entries reads index 2; an
        // empty array yields 0.
        if (StructureStats.Length == 0) { return 0; }
        int index = Mathf.Clamp(level, 0, StructureStats.Length - 1);
        return StructureStats[index].UpgradeLevel;
    }

    public int GetItemGoldStats(ItemType itemType)
    {
        if(ItemStats == null || ItemStats.Length == 0)
        {
            return 0;
        }

        // Array.Find returns the first match, so later entries with the same ItemType are ignored;
        // no match gives null, which the next check turns into a price of 0.
        var stats = Array.Find(ItemStats, a => a.ItemType == itemType);

        if(stats == null)
        {
            return 0;
        }
        
        return stats.BasePrice;
    }

    public ShipStatistics GetShipStats(UpgradeSlotType type)
    {
        if (ShipStats == null || ShipStats.Length == 0)
        {
            return null;
        }

        // Returns null both for an empty array and when no entry has this slot type, so callers
        // must check the result.
        var stats = Array.Find(ShipStats, a => a.Type == type);

        return stats;
    }

    public float GetGlobalUpgradeValues(int level)
    {
        if (GlobalUpgradeValues == null || GlobalUpgradeValues.Length == 0)
        {
            return 0;
        }
        level = Mathf.Clamp(level, 0, GlobalUpgradeValues.Length-1);

        return GlobalUpgradeValues[level];
    }

}
