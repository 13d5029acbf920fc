using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An inventory shown on screen (ship hold, warehouse, enemy cargo): the items it holds, drawn in
/// its slots. Screens fill it with Initialize; transfers move items between two of them.
/// </summary>
public partial class Inventory : MonoBehaviour
{
    [Tooltip("Slots in display order; items beyond the last slot are held but not shown")]
    public InventorySlot[] Slots = new InventorySlot[0];

    protected List<InventoryItem> _items = new List<InventoryItem>();

    /// <summary>
    /// The items held, in slot order.
    /// </summary>
    public List<InventoryItem> GetItems
    {
        get { return _items; }
    }

    /// <summary>
    /// Holds a copy of each given item (null entries are skipped), so changes here do not reach the
    /// caller's items.
    /// </summary>
    public virtual void Initialize(InventoryItem[] items)
    {
        _items = new List<InventoryItem>();
        if (items != null)
        {
            foreach (InventoryItem item in items)
            {
                if (item != null)
                    _items.Add(new InventoryItem(item));
            }
        }

        Refresh();
    }

    /// <summary>
    /// Draws the items into the slots; slots without an item are hidden.
    /// </summary>
    public virtual void Refresh()
    {
        if (Slots == null)
            return;

        for (int i = 0; i < Slots.Length; i++)
        {
            if (Slots[i] == null)
                continue;

            bool used = i < _items.Count;
            Slots[i].gameObject.SetActive(used);
            if (used)
                Slots[i].Initialize(_items[i], i);
        }
    }
}
