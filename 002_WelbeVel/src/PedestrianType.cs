/// <summary>
/// How a town pedestrian walks: Normal and Drunk ones are spawned by TownPedestriansManager;
/// Civilian is the placed kind.
/// </summary>
public enum PedestrianType
{
    Normal,
    Drunk,
    Civilian
}
