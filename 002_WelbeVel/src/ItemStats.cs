/*
 * Serializable balance record for one item; GlobalStats keeps an array of these, finds one by
 * ItemType and reads BasePrice as the item's gold value.
 */
using System;
using UnityEngine;
using WelbeVel.Tools;

[Serializable]
public class ItemStats
{
    public ItemType ItemType;
    public ItemTier Tier;

    public int TierNumber;

    [Tooltip("Number of Power Points this item is worth each when generating loot")]
    public int ItemValue = 1;

    [Tooltip("Weight of this item to drop when generating loot")]
    public int ItemDropWeight = 1;

    public int BasePrice;

    public int BuyPrice;

    public int SellPrice;
}
