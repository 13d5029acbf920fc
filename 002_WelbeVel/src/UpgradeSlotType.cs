/// <summary>
/// The ship statistics an upgrade, boost or commander can raise. Values run 0..n-1 in this order
/// (PlayerShipData casts positions to it), matching the stat order used by EquipmentManager:
/// damage, hull, speed, crew, then cargo and reload.
/// </summary>
public enum UpgradeSlotType
{
    Damage,
    Hull,
    Speed,
    Crew,
    Cargo,
    Reload
}
