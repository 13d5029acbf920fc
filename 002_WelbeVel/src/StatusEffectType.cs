/// <summary>
/// Status effects the battle server puts on and clears from a ship; messages carry the value at
/// index 2. StatusEffect.EffectImages holds one sprite per value, in this order.
/// </summary>
public enum StatusEffectType
{
    SniperShot_Loaded,
    SniperShot_Updated,
    Mortar_Loaded,
    Mortar_Updated,
    ChainShot_Loaded,
    ChainShot_Slowed,
    FlamingShots,
    /// <summary>
    /// The same effect as FlamingShots, under the name NetworkShipInfo uses.
    /// </summary>
    FLAMING_SHOTS = FlamingShots,
    FlamingShotsDamage
}
