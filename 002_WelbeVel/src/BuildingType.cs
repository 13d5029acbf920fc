/// <summary>
/// Kinds of building, plus None, Settlement and ChristmasTree entries.
/// </summary>
public enum BuildingType
{
    BlackSmith,
    HQ,
    Market,
    Atelier,
    ShipYard,
    Tavern,
    WareHouse,
    GemMine,

    None,
    Settlement,

    ChristmasTree
}
