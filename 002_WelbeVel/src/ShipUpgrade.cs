/*
 * Serializable range for one upgrade slot type, with Min and Max each limited to 0 to 1 in the
 * Inspector.
 */
using UnityEngine;
using System;

[Serializable]
public class ShipUpgrade
{
    public UpgradeSlotType Type;
    [Range(0,1)]
    public float Min ;
    [Range(0, 1)]
    public float Max = 1;

}
