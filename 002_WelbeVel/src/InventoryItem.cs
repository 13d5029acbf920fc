/*
 * Serializable pair of an item type and a float amount. The int overload widens its amount to
 * float, and the copy constructor duplicates both fields.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public ItemType Type;
    public float Amount;

    public InventoryItem()
    {
        
    }

    public InventoryItem(ItemType _type)
    {
        Type = _type;
    }

    public InventoryItem(ItemType _type, int _amount)
    {
        Type = _type;
        Amount = _amount;
    }

    public InventoryItem(ItemType _type, float _amount)
    {
        Type = _type;
        Amount = _amount;
    }

    public InventoryItem(InventoryItem inventoryItem)
    {
        Type = inventoryItem.Type;
        Amount = inventoryItem.Amount;
    }
}
