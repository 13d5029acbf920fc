/*
 * Unlock conditions: None (0), Unlocked, IAPOnly, LevelRequired, TreasureRequired.
 */
namespace WelbeVel.NetworkHub
{
    public enum UnlockType
    {
        None,

        Unlocked,

        IAPOnly,

        LevelRequired,

        TreasureRequired
    }
}
