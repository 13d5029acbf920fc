/// <summary>
/// Treasure hunt kinds; None at 0 is the default, Christmas is 1 and Easter 2.
/// </summary>
public enum TreasureHuntType
{
    None,
    Christmas,
    Easter
}
