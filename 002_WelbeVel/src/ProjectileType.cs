/// <summary>
/// Shot kinds, with None at 0 as the default for an unset value.
/// </summary>
[System.Serializable]
public enum ProjectileType
{
    None,
    Cannonball,
    Fireball,
    Chain,
    Scatter,
    MortarBall
}
