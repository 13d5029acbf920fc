/*
 * Turns equipment into combat stats. Each item's derived Stat is scaled by the ship's per-stat
 * modifier and, for a player ship, by one plus the matching bonus stat. PowerLevel sums each
 * resulting stat weighted by its share of the total weight of 162, with cannon damage also
 * multiplied by the gun count. GenerateStatsForLevel builds one item per slot from a combat level
 * and feeds them through the same path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelbeVel.Prototyping;

namespace WelbeVel.Prototyping
{
public class Stats
{
    public static int baseDamage { get { return 100; } }
    public static int baseHealth { get { return 1000; } }
    public static int baseSail { get { return 250; } }
    public static int baseSpeed { get { return 5; } }

    /// <summary>
    /// Relative power weights: 12, 120 and 30 give shares of about 0.074, 0.741 and 0.185.
    /// </summary>
    public static float damageWeight { get { return 12; } }
    public static float healthWeight { get { return 120; } }
    public static float sailWeight { get { return 30; } }

    public static float totalWeight { get { return damageWeight + healthWeight + sailWeight;} }


    public static float GetWeightMultiplier(EquipmentSlot slot)
    {
        switch (slot)
        {
            case EquipmentSlot.Cannon: return damageWeight / totalWeight;
            case EquipmentSlot.Hull: return healthWeight  / totalWeight;
            case EquipmentSlot.Sail: return sailWeight / totalWeight;
            default: return 0;
        }
    }

    /// <summary>
    /// Maximum bonus percentage per stat. BonusStat divides it by 100, so Damage tops out at +10%;
    /// unlisted stats give 0.
    /// </summary>
    public static float MaxShipStatBonus(WelbeVel.Pirates.Enums.StatNames stat)
    {
        switch (stat)
        {
            case WelbeVel.Pirates.Enums.StatNames.Damage:
                return 10f;
            case WelbeVel.Pirates.Enums.StatNames.Health:
                return 15f;
            case WelbeVel.Pirates.Enums.StatNames.Sails:
                return 15f;
            case WelbeVel.Pirates.Enums.StatNames.Speed:
                return 10f;
            case WelbeVel.Pirates.Enums.StatNames.Reload:
                return 10f;
            default:
                return 0f;
        }
    }

    public static EntityStats GetShipStats(List<EquipmentItem> equipment, ShipDataObject ShipData)
    {

        // Total cannon positions across all gun slots, used only to scale damage's share of
        // PowerLevel.
        int gunCount = ShipData.GunSlots.Sum(x => x.Locations.Count);
        EntityStats result = new EntityStats();
        float total = damageWeight + healthWeight + sailWeight;
        float PowerLevel = 0;
        bool IsPlayer = ShipData is PlayerShipData;

        foreach (var item in equipment)
        {
            // Refreshes the derived Stat and Rarity before they are read.
            item.DoUpdate();

            // If two items share a slot, the later one's stat replaces the earlier one, but both
            // add to PowerLevel.
            switch (item.Slot)
            {
                case EquipmentSlot.Cannon:
                    // For a player ship, BonusStats must contain an entry for each stat read here,
                    // or Find returns null and reading bonus throws. Stat 120 with mod 1 and bonus
                    // 0.05 gives 126.
                    result.Damage = Mathf.RoundToInt(item.Stat * ShipData.StatsMods.DamageMod * (IsPlayer ? 1f + (ShipData as PlayerShipData).GetShipStats().BonusStats.Find(x => x.name == WelbeVel.Pirates.Enums.StatNames.Damage).bonus : 1f));
                    // Damage 120 with 4 guns adds 120 × 12/162 × 4 ≈ 35.6.
                    PowerLevel += result.Damage * GetWeightMultiplier(EquipmentSlot.Cannon) * gunCount;
                    break;
                case EquipmentSlot.Hull:
                    result.Health = Mathf.RoundToInt(item.Stat * ShipData.StatsMods.HealthMod * (IsPlayer ? 1f + (ShipData as PlayerShipData).GetShipStats().BonusStats.Find(x => x.name == WelbeVel.Pirates.Enums.StatNames.Health).bonus : 1f));
                    PowerLevel += result.Health * GetWeightMultiplier(EquipmentSlot.Hull);
                    break;
                case EquipmentSlot.Sail:
                    result.Sail = Mathf.RoundToInt(item.Stat * ShipData.StatsMods.SailMod * (IsPlayer ? 1f + (ShipData as PlayerShipData).GetShipStats().BonusStats.Find(x => x.name == WelbeVel.Pirates.Enums.StatNames.Sails).bonus: 1f));
                    // Speed comes from rarity, not from Stat: rarity value 2 gives (5 + 2) ×
                    // SpeedMod × the bonus factor.
                    result.Speed = Mathf.RoundToInt((baseSpeed + ((int)item.Rarity)) * ShipData.StatsMods.SpeedMod * (IsPlayer ? 1f + (ShipData as PlayerShipData).GetShipStats().BonusStats.Find(x => x.name == WelbeVel.Pirates.Enums.StatNames.Speed).bonus: 1f));
                    PowerLevel += result.Sail * GetWeightMultiplier(EquipmentSlot.Sail);
                    break;
                // Items in the None slot or any other slot are skipped.
                default: continue;
            }
        }

        // Floored, so 924.4 becomes 924.
        result.PowerLevel = Mathf.FloorToInt(PowerLevel);

        return result;
    }

    /// <summary>
    /// Stats for a combat level: level 25 yields three items at CurrentLevel 45 in band 30..60.
    /// </summary>
    public static EntityStats GenerateStatsForLevel(int level, ShipDataObject ShipData)
    {
        List<EquipmentItem> Equipment = new List<EquipmentItem>();

        EquipmentItem Cannon = Prototyping.EquipmentItem.CreateEquipmentByCombatLevel(level, EquipmentSlot.Cannon);
        EquipmentItem Hull = Prototyping.EquipmentItem.CreateEquipmentByCombatLevel(level, EquipmentSlot.Hull);
        EquipmentItem Sail = Prototyping.EquipmentItem.CreateEquipmentByCombatLevel(level, EquipmentSlot.Sail);

        Equipment.Add(Cannon);
        Equipment.Add(Hull);
        Equipment.Add(Sail);

        return GetShipStats(Equipment, ShipData);
    }
}

[System.Serializable]
public class EntityStats
{
    public int Damage;
    public int Health;
    public int Sail;
    public int Speed;

    public int PowerLevel;
}

[System.Serializable]
public class EntityStatsMod
{
    /// <summary>
    /// Range(1, 1) pins the inspector slider to 1.
    /// </summary>
    [Range(1, 1), Tooltip("Damage depends on number of cannons, don't change this. Edit health instead.")]
    public float DamageMod = 1;
    [Tooltip("1 means 10 shots of own would kill it")]
    public float HealthMod = 1;
    public float SailMod = 1;
    public float SpeedMod = 1;
}
}
