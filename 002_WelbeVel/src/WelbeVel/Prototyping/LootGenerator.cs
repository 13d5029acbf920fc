/*
 * A static loot store plus random generators. GenerateLoot spends a power budget on weighted item
 * draws into one shared Loot list, AddLoot merges amounts by item type, and the Collect methods
 * take amounts back out, deleting entries that reach zero. GetEquipmentUpgradeCard separately
 * rolls an upgrade card whose value depends on the player-to-enemy power ratio.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Prototyping;
using System.Linq;

namespace WelbeVel.Prototyping
{
public class LootGenerator
{
    /// <summary>
    /// Shared by every caller; it keeps its contents across calls until they are collected or
    /// cleared.
    /// </summary>
    private static List<InventoryItem> Loot = new List<InventoryItem>();
    public const float CardDropChance = 1 / 4f;

    public static void ListLoot()
    {
        foreach (var item in Loot)
        {
            Debug.Log($"{item.Amount}x {System.Enum.GetName(typeof(ItemType), item.Type)}");
        }
    }

    public static UpgradeCard GetEquipmentUpgradeCard(float playerPowerLevel, float enemyPowerLevel)
    {
        float PowerRatio = playerPowerLevel / enemyPowerLevel;

        // Scaled roll in 0..ratio: a stronger player pushes it up, which makes high card values
        // less likely.
        float RandomPerformance = Random.Range(0, 1f) * (PowerRatio);


        UpgradeCard result = new UpgradeCard();

        // Unity's integer Random.Range excludes the upper bound, hence the +1 so that Sail is
        // included.
        result.Slot = (EquipmentSlot)Random.Range((int)EquipmentSlot.Cannon, (int)EquipmentSlot.Sail + 1);

        int value = 0;

        // Value counts the powers of 1/4 that reach the roll. At ratio 1, value is at least 1 with
        // chance 0.25 and at least 2 with chance 0.0625, and value 0 is possible.
        if (Mathf.Pow(CardDropChance, 1) >= RandomPerformance) { value++; }
        if (Mathf.Pow(CardDropChance, 2) >= RandomPerformance) { value++; }
        if (Mathf.Pow(CardDropChance, 3) >= RandomPerformance) { value++; }
        if (Mathf.Pow(CardDropChance, 4) >= RandomPerformance) { value++; }
        if (Mathf.Pow(CardDropChance, 5) >= RandomPerformance) { value++; }

        result.Value = value;

        return result;
    }

    public static void GenerateLoot(float PowerLevel, int MaxItems = 100)
    {
        List<ItemStats> stats = Database.Instance.GlobalStats.ItemStats.Where(x => x.ItemValue <= PowerLevel).ToList();

        Dictionary<ItemStats, int> WeightedPool = new Dictionary<ItemStats, int>();
        foreach (var item in stats)
        {
            // Add throws on a duplicate key, so each ItemStats entry must be distinct.
            WeightedPool.Add(item, item.ItemDropWeight);
        }

        float Leftover = PowerLevel;
        bool ItemsAvailable = true;
        int RemainingItems = MaxItems;
        // Stops at the first drawn item worth more than the budget left: budget 10 with draws
        // worth 4, 4 and 3 yields two items and stops with 2 left.
        while (Leftover > 0 && ItemsAvailable && (RemainingItems > 0))
        {
            var item = WeightedRandomizer.From(WeightedPool).TakeOne();
            if (item.ItemValue <= Leftover)
            {
                AddLoot(item.ItemType, 1);
                Leftover -= item.ItemValue;
                RemainingItems--;
            }
            else
            {
                ItemsAvailable = false;
            }
        }
    }

    public static void AddLoot(ItemType item, int amount)
    {
        InventoryItem foundItem = Loot.Find(x => x.Type == item);

        if (foundItem == null) Loot.Add(new InventoryItem(item, amount));
        else foundItem.Amount += amount;
    }

    public static int CollectLoot()
    {
        int SumLootAmount = 0;
        // Iterates a copy because collecting can remove entries from Loot.
        foreach (var item in Loot.ToList())
        {
            SumLootAmount += CollectLootItem(item);
        }
        return SumLootAmount;
    }

    public static int CollectLootItem(InventoryItem item)
    {
        return CollectLootItem(item.Type, (int)item.Amount);
    }

    public static int CollectLootItem(ItemType item, int amount = -1)
    {
        InventoryItem foundItem = Loot.Find(x => x.Type == item);

        int LootAmount = 0;
        if (foundItem != null)
        {
            // A negative amount means take all; otherwise the amount is clamped to what is held.
            // An absent type returns 0.
            if (amount < 0) LootAmount = (int)foundItem.Amount;
            else LootAmount = Mathf.Clamp(amount, 0, (int)foundItem.Amount);

            foundItem.Amount -= LootAmount;
            if (foundItem.Amount <= 0) RemoveLootItem(foundItem);
        }
        return LootAmount;
    }

    public static List<InventoryItem> GetLoot()
    {
        // Returns the live list, so changes made by the caller affect the stored loot.
        return Loot;
    }

    public static void RemoveLoot()
    {
        Loot.Clear();
    }

    public static bool RemoveLootItem(ItemType item)
    {
        // An absent type gives null, which List.Remove does not find, so the result is false.
        InventoryItem foundItem = Loot.Find(x => x.Type == item);
        return RemoveLootItem(foundItem);
    }

    public static bool RemoveLootItem(InventoryItem item)
    {
        return Loot.Remove(item);
    }
}
}
