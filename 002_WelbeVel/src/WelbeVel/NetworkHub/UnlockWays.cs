/*
 * Unlock methods: Gold (0, the default), Gems, or Select.
 */
namespace WelbeVel.NetworkHub
{
    public enum UnlockWays
    {
        Gold,

        Gems,

        Select
    }
}
