using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Pirates.XP;

/// <summary>
/// The game's reward and price formulas. Experience comes from XpManager; prices, crew and
/// upgrade values from the GlobalStats asset; goods from its ItemStats (BasePrice, drop weight).
/// One gold is given per point of experience a reward is worth, so a quest or fight worth 150
/// experience pays 150 gold in gold and goods.
/// </summary>
public static class RewardManager
{
    private static GlobalStats globalStats
    {
        get { return Singleton<Database>.Instance.GlobalStats; }
    }

    #region Experience

    public static int GetExperienceForLevelUp(int level)
    {
        return XpManager.GetXpRequiredForLevel(Mathf.Max(level, 0));
    }

    /// <summary>
    /// Share of the current level's experience already gained, 0 to 1.
    /// </summary>
    public static float GetExperienceFillAmount(int level, float experience)
    {
        int required = GetExperienceForLevelUp(level);
        return required > 0 ? Mathf.Clamp01(experience / required) : 0f;
    }

    /// <summary>
    /// Experience for beating a ship of this level: a kill of an enemy as strong as the player.
    /// </summary>
    public static int GetExperienceFromCombatLevel(int level)
    {
        return XpManager.GetXpFromKilledEnemy(Mathf.Max(level, 0), 1f, 1f);
    }

    /// <summary>
    /// A quest is worth the fights of a kill quest at this level: round(0.5 + 0.1 × level) kills,
    /// at least one (the count QuestGenerator asks for).
    /// </summary>
    public static int GetExperienceFromQuestLevel(int level)
    {
        int kills = Mathf.Max(Mathf.RoundToInt(0.5f + 0.1f * level), 1);
        return kills * GetExperienceFromCombatLevel(level);
    }

    /// <summary>
    /// A main (or story) quest is worth a whole level at its required level.
    /// </summary>
    public static int GetExperienceFromMainQuestLevel(int levelRequired)
    {
        return GetExperienceForLevelUp(levelRequired);
    }

    #endregion

    #region Gold and goods

    public static int GetMainQuestReward(int levelRequired)
    {
        return GetExperienceFromMainQuestLevel(levelRequired);
    }

    /// <summary>
    /// The gold of one fight at this level.
    /// </summary>
    public static int GetGoldForLevel(int level)
    {
        return GetExperienceFromCombatLevel(level);
    }

    /// <summary>
    /// The given gold plus a random share (0 to all) of the experience the reward is worth.
    /// </summary>
    public static int RandomizeGoldAmount(int gold, int level, int experience)
    {
        return gold + Random.Range(0, Mathf.Max(experience, 0) + 1);
    }

    /// <summary>
    /// count rewards worth experience gold in all: the first entry is gold, the others goods (see
    /// GetProduce), each worth an equal share. A lone reward is a quest's (QuestGenerator), whose
    /// gold QuestManager.ClaimQuest pays for ItemType.GoldCoins; among a ship's cargo gold is
    /// ItemType.None, which MissionMapShipData pulls out as its GoldReward.
    /// </summary>
    public static InventoryItem[] GetReward(int experience, int count)
    {
        count = Mathf.Max(count, 1);
        int share = Mathf.Max(experience / count, 1);
        var rewards = new InventoryItem[count];
        rewards[0] = new InventoryItem(count == 1 ? ItemType.GoldCoins : ItemType.None, experience - share * (count - 1));
        for (int i = 1; i < count; i++)
        {
            rewards[i] = GetProduce(share);
        }
        return rewards;
    }

    /// <summary>
    /// Goods a collect or deliver quest worth this experience asks for.
    /// </summary>
    public static InventoryItem GetQuestRequirement(int experience)
    {
        return GetProduce(experience);
    }

    /// <summary>
    /// A stack of one kind of goods worth about the given gold: the kind is drawn by ItemDropWeight
    /// among the priced goods not dearer than the gold (the cheapest when all are), the amount is
    /// the gold over its BasePrice, at least one. Without priced goods the gold itself is given.
    /// </summary>
    public static InventoryItem GetProduce(int gold)
    {
        ItemStats[] stats = globalStats != null ? globalStats.ItemStats : null;
        var candidates = new List<ItemStats>();
        ItemStats cheapest = null;
        if (stats != null)
        {
            foreach (var item in stats)
            {
                if (item == null || item.ItemType == ItemType.None || item.BasePrice <= 0)
                    continue;
                if (cheapest == null || item.BasePrice < cheapest.BasePrice)
                    cheapest = item;
                if (item.BasePrice <= gold && item.ItemDropWeight > 0)
                    candidates.Add(item);
            }
        }
        if (cheapest == null)
        {
            return new InventoryItem(ItemType.None, gold);
        }

        ItemStats picked = cheapest;
        int totalWeight = 0;
        foreach (var item in candidates)
            totalWeight += item.ItemDropWeight;
        if (totalWeight > 0)
        {
            int roll = Random.Range(0, totalWeight);
            foreach (var item in candidates)
            {
                roll -= item.ItemDropWeight;
                if (roll < 0)
                {
                    picked = item;
                    break;
                }
            }
        }
        return new InventoryItem(picked.ItemType, Mathf.Max(gold / picked.BasePrice, 1));
    }

    #endregion

    #region Tavern

    /// <summary>
    /// Reload bonus, in percent, of a full crew (GlobalStats.CrewReloadBonus).
    /// </summary>
    public static float MaxCrewReloadBonus
    {
        get { return globalStats != null ? globalStats.CrewReloadBonus : 0f; }
    }

    /// <summary>
    /// Share of the full crew bonus for a crew filled to crewFill (0 to 1).
    /// </summary>
    public static float GetCrewBonus(float crewFill)
    {
        return Mathf.Clamp01(crewFill);
    }

    /// <summary>
    /// Reload speed factor of the current ship's crew: 1 with no crew, 1 + MaxCrewReloadBonus%
    /// with a full one. Reload times are divided by it.
    /// </summary>
    public static float GetCurrentCrewReloadMultipier()
    {
        Account account = Singleton<Account>.Instance;
        if (account == null || account.CurrentPlayerShipData == null || account.CurrentShipSaveData == null)
            return 1f;
        float capacity = account.CurrentPlayerShipData.CrewCapacity;
        float fill = capacity > 0 ? account.CurrentShipSaveData.CurrentCrew / capacity : 0f;
        return 1f + GetCrewBonus(fill) * MaxCrewReloadBonus / 100f;
    }

    /// <summary>
    /// Price of recruits: each costs GlobalStats.CrewPrice, from Max with the tavern at level 0
    /// down to Min at its top level (tavernLevel01 = 1).
    /// </summary>
    public static int GetCrewPrice(int recruits, float tavernLevel01)
    {
        if (recruits <= 0 || globalStats == null || globalStats.CrewPrice == null)
            return 0;
        return Mathf.RoundToInt(recruits * globalStats.CrewPrice.LerpInvert(Mathf.Clamp01(tavernLevel01)));
    }

    /// <summary>
    /// price01 (the commander's price share times its average boost) of GlobalStats.CommanderPrice.
    /// </summary>
    public static int GetCommanderPrice(float price01)
    {
        return globalStats != null ? Mathf.RoundToInt(price01 * globalStats.CommanderPrice) : 0;
    }

    #endregion

    #region Ship stats

    /// <summary>
    /// The current commander's boost of a stat, as the commander page shows it: the boost value
    /// times GlobalStats.SailsUpgradeStrength.
    /// </summary>
    public static float GetCommanderBoost(UpgradeSlotType slotType)
    {
        Account account = Singleton<Account>.Instance;
        CommanderDataObject commander = account != null ? account.CurrentCommander : null;
        if (commander == null || commander.Boost == null || globalStats == null)
            return 0f;
        Boost boost = System.Array.Find(commander.Boost, a => a.Type == slotType);
        return boost != null ? boost.Value * globalStats.SailsUpgradeStrength : 0f;
    }

    /// <summary>
    /// The chosen sail upgrade's boost of a stat times GlobalStats.SailsUpgradeStrength; 0 with
    /// none chosen.
    /// </summary>
    public static float GetSailUpgradeBoost(UpgradeSlotType slotType, string upgradeId)
    {
        StatsModifiere upgrade = Singleton<Database>.Instance.GetSailUpgrade(upgradeId);
        if (upgrade == null || globalStats == null)
            return 0f;
        return upgrade.GetBoostValue(slotType) * globalStats.SailsUpgradeStrength;
    }

    /// <summary>
    /// The chosen gun upgrade's boost of a stat times GlobalStats.GunsUpgradeStrength; 0 with none
    /// chosen.
    /// </summary>
    public static float GetGunUpgradeBoost(UpgradeSlotType slotType, string upgradeId)
    {
        StatsModifiere upgrade = Singleton<Database>.Instance.GetGunUpgrade(upgradeId);
        if (upgrade == null || globalStats == null)
            return 0f;
        return upgrade.GetBoostValue(slotType) * globalStats.GunsUpgradeStrength;
    }

    /// <summary>
    /// A ship's stat at its upgrade level: the ship's Min..Max range for the stat, at level /
    /// GlobalStats.MaxUpgradeLevel along GlobalStats.UpgradeCurve, times the stat's global value
    /// over ten (at level 0 the base stat Account.UpdateStats computes).
    /// </summary>
    public static float CalcUpgrade(UpgradeSlotType slotType, PlayerShipData shipData, ShipStats saveData)
    {
        if (shipData == null || globalStats == null)
            return 0f;
        ShipStatistics statistics = globalStats.GetShipStats(slotType);
        if (statistics == null)
            return 0f;

        ShipUpgrade range = shipData.GetShipStats(slotType);
        UpgradeSlotInfo upgrade = saveData != null ? saveData.GetUpgrade(slotType) : null;
        int level = upgrade != null ? upgrade.Level : 0;
        float t = Mathf.Clamp01((float)level / GlobalStats.MaxUpgradeLevel);
        if (globalStats.UpgradeCurve != null && globalStats.UpgradeCurve.length > 0)
        {
            t = globalStats.UpgradeCurve.Evaluate(t);
        }
        return Mathf.RoundToInt(Mathf.Lerp(range.Min, range.Max, t) * (statistics.Value / 10f));
    }

    #endregion
}
