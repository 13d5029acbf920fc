/*
 * Equipment item asset holding six integer stats plus rarity, type, tier, size and value data.
 * Stats start at -1, meaning not yet rolled. RandomizeStats fills them from the static ranges on
 * ShipEquipmentManager, and the Add methods shift them. CombineWith merges another item into
 * whichever of the two has the higher tier, using the manager's MergeMultiplier in the percentage
 * mode.
 */
using BehaviorDesigner.Runtime;
using System;
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.UI.SK;

[CreateAssetMenu(fileName = "ShipEquipment", menuName = "ShipEquipment/Equip", order = 1)]
public class ShipEquipment : DragItemAbstract
{
    public bool Equiped;

    /// <summary>
    /// -1 marks a stat as unrolled. RandomizeStats without force replaces only stats still at -1,
    /// and TotalStats counts each unrolled stat as -1.
    /// </summary>
    public int Damage = -1;
    public int Speed = -1;
    public int Crew = -1;
    public int Defense = -1;
    public int ReloadSpeed = -1;
    public int Handling = -1;

    public bool UsePercentage;
	public int Level;
	public int Experience;
	public EquipmentRarity Rarity;
    [EnumFlag()]
    public EquipmentType Type;
    public EquipmentAbility Ability;

    public float UpgradePrecentage;
    public float UpgradeSetValue;

    public string ObjID;
	public int Tier;
    public int GoldValue;

    public int Xsize;
    public int Ysize;

    /// <summary>
    /// A forced roll overwrites all six stats. Otherwise values already set, including edited ones,
    /// are kept.
    /// </summary>
    public void RandomizeStats(bool p_forceRandomization = false)
    {
        if (p_forceRandomization)
        {
            RandomizeDamage();
            RandomizeSpeed();
            RandomizeCrew();
            RandomizeDefense();
            RandomizeReloadSpeed();
            RandomizeHandling();
            return;
        }

        // A stat that reaches -1 through AddStats also counts as unrolled here and is rerolled.
        if (Damage == -1) RandomizeDamage();
        if (Speed == -1) RandomizeSpeed();
        if (Crew == -1) RandomizeCrew();
        if (Defense == -1) RandomizeDefense();
        if (ReloadSpeed == -1) RandomizeReloadSpeed();
        if (Handling == -1) RandomizeHandling();
    }

    public void RandomizeDamage()
    {
        // Rolls a float between the range's x and y, then rounds it to the nearest int; for
        // example, range (10, 20) rolling 14.6 gives 15. Unset ranges stay (0, 0) and give 0.
        Damage = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxDamage.x, ShipEquipmentManager.MinAndMaxDamage.y));
    }
    public void RandomizeSpeed()
    {
        Speed = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxSpeed.x, ShipEquipmentManager.MinAndMaxSpeed.y));
    }
    public void RandomizeCrew()
    {
        Crew = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxCrew.x, ShipEquipmentManager.MinAndMaxCrew.y));
    }
    public void RandomizeDefense()
    {
        Defense = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxDefense.x, ShipEquipmentManager.MinAndMaxDefense.y));
    }
    public void RandomizeReloadSpeed()
    {
        ReloadSpeed = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxReloadSpeed.x, ShipEquipmentManager.MinAndMaxReloadSpeed.y));
    }
    public void RandomizeHandling()
    {
        Handling = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxHandling.x, ShipEquipmentManager.MinAndMaxHandling.y));
    }

    /// <summary>
    /// Adds each amount to its stat with no bounds, so negative amounts lower stats.
    /// </summary>
    public void AddStats(int p_damage, int p_speed, int p_crew, int p_defense, int p_reloadSpeed, int p_handling)
    {
        AddDamage(p_damage);
        AddSpeed(p_speed);
        AddCrew(p_crew);
        AddDefense(p_defense);
        AddReloadSpeed(p_reloadSpeed);
        AddHandling(p_handling);
    }

    public void AddDamage(int p_amount)
    {
        Damage += p_amount;
    }
    public void AddSpeed(int p_amount)
    {
        Speed += p_amount;
    }
    public void AddCrew(int p_amount)
    {
        Crew += p_amount;
    }
    public void AddDefense(int p_amount)
    {
        Defense += p_amount;
    }
    public void AddReloadSpeed(int p_amount)
    {
        ReloadSpeed += p_amount;
    }
    public void AddHandling(int p_amount)
    {
        Handling += p_amount;
    }

    public int TotalStats
    {
        get
        {
            // Plain sum of the six stats, so each unrolled stat subtracts 1.
            return Damage + Speed + Crew + Defense + ReloadSpeed + Handling;
        }
    }

    public ShipEquipment CombineWith(CombineMethod p_combineMethod, ShipEquipment p_equipToCombineWith)
    {
        // A lower-tier item hands off to the other one, so the higher-tier item (this one on a
        // tie) is changed and returned. The other item is left unmodified.
        if (Tier < p_equipToCombineWith.Tier)
        {
            return p_equipToCombineWith.CombineWith(p_combineMethod, this);
        }

        switch (p_combineMethod)
        {
            case CombineMethod.AddStats:
                AddStats(p_equipToCombineWith.Damage, p_equipToCombineWith.Speed,
            p_equipToCombineWith.Crew, p_equipToCombineWith.Defense,
            p_equipToCombineWith.ReloadSpeed, p_equipToCombineWith.Handling);
                break;
            case CombineMethod.AddStatsPercentage:
                // Adds ceil(stat × MergeMultiplier) of each of the other item's stats. For
                // example, damage 7 at 0.5 adds 4, while an unrolled -1 adds 0.
                AddStats(Mathf.CeilToInt(p_equipToCombineWith.Damage * ShipEquipmentManager.MergeMultiplier), Mathf.CeilToInt(p_equipToCombineWith.Speed * ShipEquipmentManager.MergeMultiplier),
            Mathf.CeilToInt(p_equipToCombineWith.Crew * ShipEquipmentManager.MergeMultiplier), Mathf.CeilToInt(p_equipToCombineWith.Defense * ShipEquipmentManager.MergeMultiplier),
            Mathf.CeilToInt(p_equipToCombineWith.ReloadSpeed * ShipEquipmentManager.MergeMultiplier), Mathf.CeilToInt(p_equipToCombineWith.Handling * ShipEquipmentManager.MergeMultiplier));
                break;
            case CombineMethod.AddStatsFixed:
                // Adds a flat 5 to every stat, ignoring the other item's values.
                AddStats(5, 5, 5, 5, 5, 5);
                break;
            default:
                break;
        }


        return this;
    }
}
