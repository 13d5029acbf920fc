namespace WelbeVel.UI.SK
{
    /// <summary>
    /// Non-generic base of the slots keys are dropped on, so a prefab field can hold a SlotDrag
    /// of any item type (SlotScroll casts it back to SlotDrag&lt;T&gt;).
    /// </summary>
    public abstract class UIDroppable : UIButton
    {
    }
}
