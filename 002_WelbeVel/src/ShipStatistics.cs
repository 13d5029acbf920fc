/*
 * Ship value record for one upgrade slot, which GlobalStats.GetShipStats finds by Type.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class ShipStatistics
{
    public UpgradeSlotType Type;
    public float Value;
    public float CommanderBoost;
}
