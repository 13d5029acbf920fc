/*
 * Parenting options: Default, or forcing a group, scroll or void parent.
 */
namespace WelbeVel.UI.SK
{
    public enum ParentType
    {
        Default, ForceGroup, ForceScroll, ForceVoid
    }
}
