/// <summary>
/// Stat categories such as hull, damage, speed, crew and cargo, plus None.
/// </summary>
public enum StatisticsType
{
    None,
    Hull,
    Damage,
    Speed,
    Crew,
    Cargo
}
