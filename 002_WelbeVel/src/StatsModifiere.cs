/*
 * Base asset for shop modifiers: identity and shop fields plus a Boost array searched by slot
 * type, whose values also yield an average-based Rank.
 */
using System;
using UnityEngine;

public abstract class StatsModifiere : ScriptableObject
{
    [Header("StatsModifiere")]
    public string ID ;
    [Space]
    public string Name ;
    [TextArea]
    public string Description ;

    public Sprite Icon ;
    public int ShopLvlRequired ;
    public bool TreasureRequirement ;
    public TreasureID TreasureID ;
    [Space]
    [Range(0, 3)]
    public float Price ;

    [Header("Stats")]
    public Boost[] Boost ;
    public bool Locked = true ;

    /// <summary>
    /// Average boost times 20, rounded: values 0.4 and 0.6 average 0.5, giving rank 10.
    /// </summary>
    public int Rank => Mathf.RoundToInt(GetAverageBoosts() * 20);


    public Boost GetBoost(UpgradeSlotType type)
    {
        var boost = Array.Find(Boost, a => a.Type == type);
        // A missing type is logged, and a new Boost with only Type set is returned without being
        // added to the array.
        if (boost == null)
        {
            Debug.Log("<color=yellow>Error:</color> type:" + type + "is not set in " + name);
            boost = new Boost {Type = type};
            return boost;
        }
        return boost;
    }

    public float GetBoostValue(UpgradeSlotType type)
    {
        Boost boost = Array.Find(Boost, a => a.Type == type);
        if (boost != null)
        {
            return boost.Value ;
        }
        // A missing type yields a neutral multiplier of 1, unlike GetBoost's default Boost.
        return 1;
    }

    public float GetAverageBoosts()
    {
        var sum = 0f;
        var length = Boost.Length;
        for (int i = 0; i < length; i++)
        {
            var boost = Boost[i];
            sum += boost.Value;
        }
        // An empty Boost array divides 0 by 0, giving NaN.
        return sum / length;
    }
}
