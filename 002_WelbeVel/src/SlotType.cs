/// <summary>
/// A gun slot of a ship, also used as a firing direction. The four sides run clockwise from the
/// bow, as Player picks them from the camera yaw, and index availableDirections; Mortar is slot 4,
/// the extra entry of that array. Range is the slot of ground guns that fire at any bearing.
/// </summary>
public enum SlotType
{
    Front,
    Right,
    Back,
    Left,
    Mortar,
    Range
}
