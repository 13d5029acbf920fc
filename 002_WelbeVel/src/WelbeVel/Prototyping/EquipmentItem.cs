/*
 * Models a piece of ship equipment whose progression comes from a private TotalTier and a
 * CurrentLevel. DoUpdate derives rarity, the tier within that rarity, the level band, the
 * percentage multiplier and the final stat from those two values, so it must run after either of
 * them changes; Upgrade, GetClone and CreateEquipmentByCombatLevel all call it. Every ten total
 * tiers make one rarity step, and each total tier owns a level band that is ten levels wider than
 * the one before. Static helpers map rarity to a display colour and look up the slot's icon, and
 * UpgradeCard is a small copyable slot-and-value pair.
 */
using UnityEngine;
using WelbeVel.Prototyping;
using System;

namespace WelbeVel.Prototyping
{
[Serializable]
public class EquipmentItem
{
    /// <summary>
    /// Selects both the base stat and the icon lookup.
    /// </summary>
    public EquipmentSlot Slot;
    public Color RarityColor;
    public int ItemTier;

    /// <summary>
    /// Absolute level. It passes MaxLevel only for a moment inside UpgradeNext, before DoUpdate
    /// moves the band up to the next tier.
    /// </summary>
    public int CurrentLevel;
    public int MinLevel;
    /// <summary>
    /// The starting value 10 matches the band of total tier 1; DoUpdate overwrites MinLevel and
    /// MaxLevel from TotalTier.
    /// </summary>
    public int MaxLevel = 10;

    public int StatMultiplier;
    public int Stat;

    /// <summary>
    /// Combat levels per total tier, used only by CreateEquipmentByCombatLevel.
    /// </summary>
    public const int LevelPerTier = 10;
    /// <summary>
    /// Total tiers per rarity step, so ItemTier runs from 1 to 10 within each rarity.
    /// </summary>
    public const int TierPerRarity = 10;

    /// <summary>
    /// The single input DoUpdate uses to derive Rarity, ItemTier and the level band; GetClone
    /// copies it explicitly because it is private.
    /// </summary>
    private int TotalTier = 1;
    public ItemRarity Rarity = ItemRarity.Old;

    public EquipmentItem()
    {

    }

    /// <summary>
    /// Unscaled stat for the slot, taken from Stats. None and unknown slots give 0, so their Stat
    /// is 0 at any level.
    /// </summary>
    private int baseStat
    {
        get
        {
            switch (Slot)
            {
                case EquipmentSlot.None: return 0;
                case EquipmentSlot.Cannon: return Stats.baseDamage;
                case EquipmentSlot.Hull: return Stats.baseHealth;
                case EquipmentSlot.Sail: return Stats.baseSail;
                default: return 0;
            }
        }
    }

    /// <summary>
    /// Level shown to the player, counted from the start of the current band: total tier 2 with
    /// CurrentLevel 20 reads 10 of 20.
    /// </summary>
    public int PublicLevel { get { return CurrentLevel - MinLevel ; } }
    public int PublicMaxLevel { get { return MaxLevel - MinLevel; } }

    /// <summary>
    /// Runs DoUpdate on this item before copying, so calling it also refreshes the source's derived
    /// fields. The copy then derives its own colour, multiplier and stat.
    /// </summary>
    public EquipmentItem GetClone()
    {
        EquipmentItem result = new EquipmentItem();

        //Ensure that this item has been set up properly
        DoUpdate();

        //Copy Properties
        result.Slot = Slot;
        result.Rarity = Rarity;
        result.TotalTier = TotalTier;
        result.ItemTier = ItemTier;
        result.CurrentLevel = CurrentLevel;
        result.MinLevel = MinLevel;
        result.MaxLevel = MaxLevel;

        //Ensure the clone has been set up properly
        result.DoUpdate();

        return result;
    }

    public void DoUpdate()
    {
        // Ceiling of TotalTier/10: tiers 1 to 10 give rarity value 1, and tier 11 gives 2.
        Rarity = (ItemRarity)(Mathf.CeilToInt(TotalTier / (float)TierPerRarity));
        RarityColor = GetTierColor(Rarity);
        // Maps TotalTier into 1..10 rather than 0..9, so tier 10 is ItemTier 10 and tier 11 is
        // ItemTier 1.
        ItemTier = (TotalTier % TierPerRarity) == 0 ? TierPerRarity : TotalTier % TierPerRarity;
        int[] currentLevelRange = GetLevelRangeForTotalTier(TotalTier);
        MinLevel = currentLevelRange[0];
        MaxLevel = currentLevelRange[1];
        StatMultiplier = CalcMultiplier();
        Stat = GetStat();
    }

    /// <summary>
    /// Applies single-level steps one at a time, so each step sees the tier and band recalculated
    /// by the step before. Zero or negative times does nothing.
    /// </summary>
    public void Upgrade(int times)
    {
        for (int i = 0; i < times; i++)
        {
            UpgradeNext();
        }
    }

    /// <summary>
    /// Stays inside the band until MaxLevel, then moves to the next total tier. After ItemTier 10
    /// that also crosses into the next rarity, but only if that rarity value is defined; at tier 10
    /// and MaxLevel of the last defined rarity, nothing changes.
    /// </summary>
    private void UpgradeNext()
    {
        if (CurrentLevel < MaxLevel) { CurrentLevel++; }
        else if (ItemTier < TierPerRarity) { CurrentLevel++; TotalTier++; }
        else if (Enum.IsDefined(typeof(ItemRarity), (int)Rarity + 1)) { CurrentLevel++; TotalTier++; }

        // Recomputes the band. The new MinLevel equals the old MaxLevel, so the level just pushed
        // past it lands one above the new minimum.
        DoUpdate();
    }

    /// <summary>
    /// Places the item so its position in its band mirrors the combat level's position within its
    /// ten-level step: level 25 gives TotalTier 3, a fraction of 0.5 between 20 and 30, band 30..60
    /// and CurrentLevel 45.
    /// </summary>
    public static EquipmentItem CreateEquipmentByCombatLevel(int _level, EquipmentSlot _slot)
    {
        EquipmentItem result = new EquipmentItem();
        result.Slot = _slot;
        // Ceiling of level/10, so levels 1 to 10 are total tier 1 and level 11 starts tier 2.
        result.TotalTier = Mathf.CeilToInt(_level / (float)LevelPerTier);

        int TieredLowerBound = (result.TotalTier - 1) * TierPerRarity;
        int TieredUpperBound = (result.TotalTier) * TierPerRarity;

        float TierUpgradeRequirementPercentage = Mathf.InverseLerp(TieredLowerBound, TieredUpperBound, _level);
        Debug.Log(TierUpgradeRequirementPercentage);

        int[] currentLevelRange = GetLevelRangeForTotalTier(result.TotalTier);
        result.MinLevel = currentLevelRange[0];
        result.MaxLevel = currentLevelRange[1];

        // The int cast truncates the interpolated level toward zero.
        result.CurrentLevel = (int)Mathf.Lerp(result.MinLevel, result.MaxLevel, TierUpgradeRequirementPercentage);
        result.DoUpdate();

        return result;
    }

    /// <summary>
    /// Scales the slot's base stat by the percentage multiplier: base 100 at a multiplier of 120
    /// gives 120.
    /// </summary>
    private int GetStat()
    {
        return Mathf.RoundToInt(baseStat * (CalcMultiplier() / 100f));
    }

    //[min, max]
    private static int[] GetLevelRangeForTotalTier(int _TotalTier)
    {
        // max accumulates 1+2+…+T and min keeps the previous sum, each times ten: tier 1 gives
        // [0,10], tier 2 gives [10,30] and tier 3 gives [30,60]. Tier 0 or less gives [0,0].
        int[] result = new int[] { 0,0 };
        int max = 0;
        int min = 0;
        for (int i = 1; i <= _TotalTier; i++)
        {
            max += i;
            min = max - i;
        }

        result[0] = min * 10;
        result[1] = max * 10;

        return result;
    }

    //Percentage at which this item is.
    private int CalcMultiplier()
    {
        // Min = Rarity (int) * 100 + Level (int) * Rarity (int)
        int Min = ((int)Rarity) * 100 + MinLevel * ((int)Rarity);

        // Max = Rarity (int) * 100 + Level (int) * Rarity (int)
        int Max = ((int)Rarity) * 100 + MaxLevel * ((int)Rarity);

        // Position of CurrentLevel inside the band, clamped to 0..1 by InverseLerp. For rarity 1
        // at tier 2 (band 10..30, Min 110, Max 130), level 20 gives 0.5 and a multiplier of 120.
        float Ratio = Mathf.InverseLerp(MinLevel, MaxLevel, CurrentLevel);

        // Truncates to a whole-number percentage.
        return (int)(Mathf.Lerp(Min, Max, Ratio));
    }


    /// <summary>
    /// Each listed rarity maps to a fixed colour built from 0..255 components; any other value
    /// gives black.
    /// </summary>
    public static Color GetTierColor(ItemRarity rarity)
    {
        switch (rarity)
        {
            case ItemRarity.Old: return new Color(195f / 255f, 195f / 255f, 195f / 255f);
            case ItemRarity.Common: return new Color(231f / 255f, 231f / 255f, 231f / 255f);
            case ItemRarity.Uncommon: return new Color(128f / 255f, 255f / 255f, 128f / 255f);
            case ItemRarity.Rare: return new Color(255f / 255f, 245f / 255f, 124f / 255f);
            case ItemRarity.Elite: return new Color(118f / 255f, 181f / 255f, 255f / 255f);
            case ItemRarity.Epic: return new Color(202f / 255f, 118f / 255f, 255f / 255f);
            case ItemRarity.Legendary: return new Color(255f / 255f, 165f / 255f, 000f / 255f);
            case ItemRarity.Mythic: return new Color(143f / 255f, 255f / 255f, 255f / 255f);
            case ItemRarity.Ascendend: return new Color(255f / 255f, 75f / 255f, 75f / 255f);
            case ItemRarity.Godly: return new Color(152f / 255f, 000f / 255f, 028f / 255f);
            default: return Color.black;
        }
    }

    /// <summary>
    /// Looks up the icon for the item's slot and rarity value through the Database singleton. Slots
    /// without a case return null, which EquipmentItemUI treats as "keep the current sprite".
    /// </summary>
    public static Sprite GetItemSprite(EquipmentItem item)
    {
        switch (item.Slot)
        {
            case EquipmentSlot.Cannon: return Database.Instance.GetEquipment(EquipmentType.Cannon, (int)item.Rarity).Icon;
            case EquipmentSlot.Hull: return Database.Instance.GetEquipment(EquipmentType.Hull, (int)item.Rarity).Icon;
            case EquipmentSlot.Sail: return Database.Instance.GetEquipment(EquipmentType.Sail, (int)item.Rarity).Icon;
            default: return null;
        }
    }

    /// <summary>
    /// Same lookup as the item overload, for callers that have only a slot and a rarity.
    /// </summary>
    public static Sprite GetItemSprite(EquipmentSlot slot, ItemRarity rarity)
    {
        switch (slot)
        {
            case EquipmentSlot.Cannon: return Database.Instance.GetEquipment(EquipmentType.Cannon, (int)rarity).Icon;
            case EquipmentSlot.Hull: return Database.Instance.GetEquipment(EquipmentType.Hull, (int)rarity).Icon;
            case EquipmentSlot.Sail: return Database.Instance.GetEquipment(EquipmentType.Sail, (int)rarity).Icon;
            default: return null;
        }
    }
}

/// <summary>
/// Value is the number of single-level upgrades the card applies to equipment of the matching Slot.
/// </summary>
[Serializable]
public class UpgradeCard
{
    public EquipmentSlot Slot;
    public int Value;
    public UpgradeCard() { }

    /// <summary>
    /// Field-wise copy into a new object, so removing by reference from a list will not match the
    /// original.
    /// </summary>
    public UpgradeCard GetClone()
    {
        return new UpgradeCard()
        {
            Slot = Slot,
            Value = Value
        };
    }


}
}
