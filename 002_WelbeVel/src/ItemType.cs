/// <summary>
/// Goods a ship carries or a warehouse stores. None stands for gold: it is never stored as an
/// item but paid straight into the currency.
/// </summary>
public enum ItemType
{
    None,
    GoldCoins,
    Lumber
}
