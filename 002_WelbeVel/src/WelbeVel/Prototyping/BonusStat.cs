/*
 * Holds one ship bonus stat's level, from 0 to 50, and turns it into a fractional bonus scaled to
 * that stat's maximum percentage.
 */
using WelbeVel.Pirates.Enums;
using System.Runtime.Serialization;
using UnityEngine;

namespace WelbeVel.Prototyping
{
[System.Serializable]
[DataContract]
public class BonusStat
{
    [DataMember]
    public StatNames name;
    [DataMember]
    public int level;

    public float bonus { get {
            // Damage, with a maximum of 10, at level 25 gives 0.1 × 0.5 = 0.05.
            return Mathf.Lerp(0f, Stats.MaxShipStatBonus(name) / 100f, Mathf.InverseLerp(0, 50, level));
        } }

    public bool CanLevel()
    {
        return level < 50;
    }


    public void LevelUp()
    {
        if (CanLevel()) level++;
    }
}
}
