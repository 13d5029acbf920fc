/*
 * Position spaces: AnchorPos3D (0), LocalPosition, or WorldPosition.
 */
namespace WelbeVel.UI
{
    public enum CoordinatePositionsType
    {
        AnchorPos3D,
        LocalPosition,
        WorldPosition
    }
}
