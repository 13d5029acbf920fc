/*
 * Keeps market inventory items in a list visible to derived classes.
 */
using System.Collections.Generic;
using UnityEngine;


public class MarketManager
{
    protected List<InventoryItem> _marketInventoryItems;

    public MarketManager()
    {
    }
}
