/// <summary>
/// Shop events, in the same pattern as the rest of EventManager.
/// </summary>
public partial class EventManager
{
    #region Shop Events

    /// <summary>
    /// Raised with the projectile type and the number of rounds after ammo has been paid for and
    /// added to the player's stock.
    /// </summary>
    public static event GenericDoubleDelegate<ProjectileType, int> OnAmmoBought;
    public static void AmmoBought(ProjectileType type, int amount)
    {
        if (OnAmmoBought != null)
            OnAmmoBought(type, amount);
    }

    #endregion
}
