namespace WelbeVel.UI.SK
{
    /// <summary>
    /// A slot whose key swaps places with an entering key instead of refusing it.
    /// </summary>
    public class SlotSwitch<T> : SlotSelect<T>
    {
        public override KeyInteraction CheckItemSlotProperties(KeyDrag<T> p_enteringKey, KeyDrag<T> p_occupyingKey = null)
        {
            return p_occupyingKey == null ? KeyInteraction.Attach : KeyInteraction.Switch;
        }
    }
}
