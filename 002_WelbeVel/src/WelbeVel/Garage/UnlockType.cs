/*
 * Five unlock conditions; None is first, so default value zero reads None.
 */
namespace WelbeVel.Garage
{
    public enum UnlockType
    {
        None,
        Unlocked,
        IAPOnly,
        LevelRequired,
        TreasureRequired,
    }
}
