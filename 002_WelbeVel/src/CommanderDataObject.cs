/*
 * Holds a commander's editor-authored asset data: display info, shop level, price and a list of
 * per-slot stat boosts. Slot lookups fall back to a neutral boost, and rank is derived from the
 * mean boost value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Commander", menuName = "Warships/Commander", order = 1)]
[System.Serializable]
public class CommanderDataObject : ScriptableObject
{
    [Header("Info")]
    public string Name;
    [TextArea]
    public string Description;
    public Sprite Avatar;
    public Sprite AvatarBW;
    public int ShopLvlRequired;
    [Range(0,1), Space]
    public float Price;

    [Header("Stats")]
    public Boost[] Boost;
    public bool Locked = true;



    /// <summary>
    /// Mean boost times 20, rounded; e.g. values 1, 1 and 2 average 1.33, giving 26.67 and rank 27.
    /// </summary>
    public int Rank { get { return Mathf.RoundToInt(GetAverageBoosts() * 20f); } }
    public Boost GetBoost(UpgradeSlotType type)
    {
        Boost boost = System.Array.Find(Boost, a => a.Type == type);
        if(boost == null)
        {
            Debug.Log("<color=yellow>Error:</color> type:" + type.ToString()+"is not set in "+name);
            // A missing slot is logged and answered with a fresh Boost whose Value defaults to 1,
            // without adding it to the array.
            boost = new Boost();
            boost.Type = type;
            return boost;
        }
        else
        {
            return boost;
        }
        
    }

    public float GetAverageBoosts()
    {
        float boostsCombined = 0;
        int boostCount = Boost.Length;
        for (int i = 0; i < boostCount; i++)
        {
            Boost boost = Boost[i];
            boostsCombined += boost.Value;
        }
        return boostsCombined / boostCount;
    }
}

[System.Serializable]
public class Boost
{
    public UpgradeSlotType Type;
    [Range(0, 3)]
    public float Value = 1f;
}
