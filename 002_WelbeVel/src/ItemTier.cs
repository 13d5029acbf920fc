/// <summary>
/// Tier of an item's stats (ItemStats.Tier). The code names no tier, so none is listed.
/// </summary>
public enum ItemTier
{
}
