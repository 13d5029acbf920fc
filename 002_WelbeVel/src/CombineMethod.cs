/// <summary>
/// Options naming how stats combine: AddStats, AddStatsPercentage or AddStatsFixed.
/// </summary>
public enum CombineMethod
{
    AddStats,
    AddStatsPercentage,
    AddStatsFixed
}
