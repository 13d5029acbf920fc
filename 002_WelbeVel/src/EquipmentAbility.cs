/// <summary>
/// Special ability of a piece of ship equipment (ShipEquipment.Ability), stored as its int. The
/// code names no ability, so none is listed.
/// </summary>
public enum EquipmentAbility
{
}
