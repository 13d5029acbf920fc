/*
 * Interface exposing a stored KeyInteraction that implementers can read and set.
 */
namespace WelbeVel.UI.SK
{
    public interface KeyCollision
    {
        KeyInteraction PooledInteraction { get; set; }
    }
}
