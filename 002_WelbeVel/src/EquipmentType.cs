/// <summary>
/// Kinds of ship equipment. Flags, so a slot can allow several kinds (ShipSlot.AllowedEquips).
/// NotAnEquip (0) marks an item or request without a kind of its own.
/// </summary>
[System.Flags]
public enum EquipmentType
{
    NotAnEquip = 0,
    Cannon = 1,
    Sail = 2,
    Hull = 4
}
