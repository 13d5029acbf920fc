/*
 * Records which slots are selected in a static dictionary keyed by drag menu id. Select lists the
 * slot once under its DragMenuId and raises the shared selection flag; Deselect or destruction
 * unlists it.
 */
using System.Collections.Generic;

namespace WelbeVel.UI.SK
{
    /// <summary>
    /// A slot that can be selected. Selected slots are listed per drag menu id in
    /// S_dicCurSelectedSlots, which SlotAndKeySelectionHelper reads.
    /// </summary>
    public abstract class SlotSelect<T> : SlotDrag<T>
    {
        public static Dictionary<string, List<SlotDrag<T>>> S_dicCurSelectedSlots = new Dictionary<string, List<SlotDrag<T>>>();

        public string DragMenuId;

        public override void Select()
        {
            base.Select();

            List<SlotDrag<T>> slots;
            // A null DragMenuId makes this lookup throw. A slot's id has no list until its first
            // slot is selected under it.
            if (!S_dicCurSelectedSlots.TryGetValue(DragMenuId, out slots))
            {
                slots = new List<SlotDrag<T>>();
                S_dicCurSelectedSlots.Add(DragMenuId, slots);
            }
            // The Contains check keeps a repeated Select from listing the same slot twice.
            if (!slots.Contains(this))
                slots.Add(this);
            SlotAndKeySelectionHelper.HasSelection = true;
        }

        public override void Deselect()
        {
            base.Deselect();

            List<SlotDrag<T>> slots;
            if (S_dicCurSelectedSlots.TryGetValue(DragMenuId, out slots))
                slots.Remove(this);
        }

        protected override void OnDestroy()
        {
            // Unlists the slot before base teardown, so the static list keeps no destroyed slots.
            Deselect();
            base.OnDestroy();
        }
    }
}
