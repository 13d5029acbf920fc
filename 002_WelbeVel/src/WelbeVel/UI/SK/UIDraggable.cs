namespace WelbeVel.UI.SK
{
    /// <summary>
    /// Non-generic base of the draggable keys, so a prefab field can hold a KeyDrag of any item
    /// type (SlotScroll casts it back to KeyDrag&lt;T&gt;).
    /// </summary>
    public abstract class UIDraggable : UIButton
    {
    }
}
