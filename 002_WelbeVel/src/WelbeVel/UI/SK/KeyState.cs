/*
 * States a key can be in, from idle to dragging or tweening.
 */
namespace WelbeVel.UI.SK
{
    public enum KeyState
    {
        Idle, Dragging, Selected, Switching, TweenMoving
    }
}
