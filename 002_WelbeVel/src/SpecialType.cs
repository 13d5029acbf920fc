/// <summary>
/// The special powers the player buys and uses in battle; Account keeps an amount per value.
/// </summary>
public enum SpecialType
{
    Overdrive,
    Torpedo,
    Missile,
    Cursebreaker,
    SpeedBoost,
    Airstrike,
    Dash
}
