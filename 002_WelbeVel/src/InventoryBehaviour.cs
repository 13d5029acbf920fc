using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rules of the two kinds of inventory, on plain item lists. The warehouse (hub) keeps one
/// entry per item type, capped at the warehouse stack size. A ship hold keeps stacks: each stack
/// holds up to stackSize of one type, and the hold has at most maxSlots stacks. What does not fit
/// is ignored.
/// </summary>
public static class InventoryBehaviour
{
    /// <summary>
    /// The total amount of the type in the list, over all stacks.
    /// </summary>
    public static float GetInventoryAmount(List<InventoryItem> inventory, ItemType type)
    {
        float amount = 0f;
        if (inventory == null)
            return amount;

        foreach (InventoryItem item in inventory)
        {
            if (item != null && item.Type == type)
                amount += item.Amount;
        }

        return amount;
    }

    /// <summary>
    /// How much more of the type fits: in the warehouse, what its entry can still take; in a ship
    /// hold, what its stacks can still take plus stackSize for every free slot.
    /// </summary>
    public static int GetAvailableSpaceLeft(List<InventoryItem> inventory, ItemType type, bool isShipInventory, int stackSize, int maxSlots = 0)
    {
        if (inventory == null)
            return 0;

        if (!isShipInventory)
        {
            return Mathf.Max(0, stackSize - Mathf.CeilToInt(GetInventoryAmount(inventory, type)));
        }

        int space = 0;
        foreach (InventoryItem item in inventory)
        {
            if (item != null && item.Type == type)
                space += Mathf.Max(0, stackSize - Mathf.CeilToInt(item.Amount));
        }

        space += Mathf.Max(0, maxSlots - inventory.Count) * stackSize;
        return space;
    }

    /// <summary>
    /// Adds as much of amount as fits (see GetAvailableSpaceLeft); returns the amount added.
    /// </summary>
    public static int AddInventoryItem(List<InventoryItem> inventory, ItemType type, int amount, int stackSize, bool isShipInventory = false, int maxSlots = 0)
    {
        if (inventory == null || amount <= 0 || stackSize <= 0)
            return 0;

        int added = 0;
        if (!isShipInventory)
        {
            InventoryItem entry = inventory.Find(x => x != null && x.Type == type);
            if (entry == null)
            {
                entry = new InventoryItem(type, 0);
                inventory.Add(entry);
            }

            added = Mathf.Min(amount, Mathf.Max(0, stackSize - Mathf.CeilToInt(entry.Amount)));
            entry.Amount += added;
            return added;
        }

        // Fill the stacks of the type first, then open new stacks while slots are free.
        foreach (InventoryItem item in inventory)
        {
            if (added == amount)
                break;
            if (item == null || item.Type != type)
                continue;

            int fits = Mathf.Min(amount - added, Mathf.Max(0, stackSize - Mathf.CeilToInt(item.Amount)));
            item.Amount += fits;
            added += fits;
        }

        while (added < amount && inventory.Count < maxSlots)
        {
            int fits = Mathf.Min(amount - added, stackSize);
            inventory.Add(new InventoryItem(type, fits));
            added += fits;
        }

        return added;
    }

    /// <summary>
    /// Takes amount of the type away; when there is less, all of it goes. A ship hold takes from
    /// its last stacks first and drops the stacks that are emptied; the warehouse keeps its entry at
    /// zero.
    /// </summary>
    public static void DeductInventoryItem(List<InventoryItem> inventory, ItemType type, int amount, bool isShipInventory)
    {
        if (inventory == null)
            return;

        float left = Mathf.Max(0, amount);
        for (int i = inventory.Count - 1; i >= 0 && left > 0f; i--)
        {
            InventoryItem item = inventory[i];
            if (item == null || item.Type != type)
                continue;

            float taken = Mathf.Min(left, item.Amount);
            item.Amount -= taken;
            left -= taken;
        }

        if (isShipInventory)
        {
            inventory.RemoveAll(x => x == null || (x.Type == type && x.Amount <= 0f));
        }
    }

    /// <summary>
    /// A warehouse with one empty entry for every item type that can be stored.
    /// </summary>
    public static List<InventoryItem> EmptyHubInventory()
    {
        List<InventoryItem> inventory = new List<InventoryItem>();
        foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
        {
            if (type != ItemType.None)
                inventory.Add(new InventoryItem(type, 0));
        }

        return inventory;
    }

    /// <summary>
    /// Puts a loaded warehouse back in shape: entries of one type are merged into one, gold (None)
    /// and empty entries are dropped, negative amounts become zero, and missing types get an empty
    /// entry.
    /// </summary>
    public static void RepairWarehouseInventory(List<InventoryItem> inventory)
    {
        if (inventory == null)
            return;

        List<InventoryItem> repaired = EmptyHubInventory();
        foreach (InventoryItem item in inventory)
        {
            if (item == null || item.Type == ItemType.None)
                continue;

            InventoryItem entry = repaired.Find(x => x.Type == item.Type);
            if (entry == null)
            {
                entry = new InventoryItem(item.Type, 0);
                repaired.Add(entry);
            }

            entry.Amount += Mathf.Max(0f, item.Amount);
        }

        inventory.Clear();
        inventory.AddRange(repaired);
    }
}
