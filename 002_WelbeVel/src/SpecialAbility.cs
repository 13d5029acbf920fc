/// <summary>
/// Ability kinds with None at 0; NumberOfTypes, value 11, counts the entries including None.
/// </summary>
public enum SpecialAbility
{
    None,
    Surge,
    Handbrake,
    FlamingShots,
    ChainShots,
    FireBarrel,
    Mortar,
    SmokeScreen,
    SniperShot,
    Firewall,
    GrapplingHook,
    NumberOfTypes
}
