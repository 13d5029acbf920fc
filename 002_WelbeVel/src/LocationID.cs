/// <summary>
/// Names the places a location value can refer to, such as the hub, quests, settlements, islands
/// and event modes. Values are implicit and count up from None at 0, so None is the default, and
/// inserting an entry shifts every later value.
/// </summary>
[System.Serializable]
public enum LocationID
{
    None,
    Hub,
    Main_Quest,
    Dropped_Loot,
    Settlement_Havanna,
    Settlement_Trinidad,
    Settlement_FloridaKeys,
    Settlement_Nassau,
    Settlement_Jeremie,
    Settlement_ClarenceTown,
    Settlement_PortAuPrince,
    Settlement_Tortuga,
    Settlement_SantaClara,
    Settlement_TurkIslands,
    Settlement_SanJuan,
    Settlement_CaymanIslands,
    Settlement_Batabano,
    Island_Cuba,
    Island_Florida,
    Island_Jamaica,
    Treasure_Treasure,
    TutorialShip,
    Story_Quest,
    Settlement_St_Augustine,
    Settlement_Tobago,
    Settlement_New_Providence,
    Settlement_Old_Providence,
    Settlement_Grenada,
    Settlement_NorthPole,
    Island_Easter,
    Endless,
    /// <summary>
    /// COUNT equals 31, the number of entries above it, and rises by one with each entry added
    /// before it.
    /// </summary>
    COUNT
}
