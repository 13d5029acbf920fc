/*
 * Coordinate space: Local (0, the default) or World.
 */
namespace WelbeVel.UI
{
    public enum CoordinateType
    {
        Local,
        World
    }
}
