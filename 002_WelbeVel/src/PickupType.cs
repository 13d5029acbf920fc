/// <summary>
/// Pickups floating on the water in a network match (NetworkPickup).
/// </summary>
public enum PickupType
{
    None,
    Health,
    Firebarrel,
    FireWall,
    Repair,
    Armor,
    Speed,
    Failure
}
