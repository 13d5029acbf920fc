/// <summary>
/// The hidden treasures, one per main quest: Treasure_1 is 0 and matches main quest index 0, and
/// the value indexes Database.TreasureQuests. None marks no treasure.
/// </summary>
public enum TreasureID
{
    None = -1,
    Treasure_1 = 0,
    Treasure_2,
    Treasure_3,
    Treasure_4,
    Treasure_5,
    Treasure_6,
    Treasure_7,
    Treasure_8,
    Treasure_9,
    Treasure_10
}
