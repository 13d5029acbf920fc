/*
 * Contract for resolving selection in a slot-and-key menu of item type T. It covers selecting or
 * deselecting single or listed slots and keys, handling a key or slot interaction, and plain
 * Select and Deselect.
 */
using System.Collections.Generic;

namespace WelbeVel.UI.SK
{
    public interface ISelect<T>
    {
        /// <summary>
        /// A call with no arguments binds to this overload, since C# prefers the one needing no
        /// optional value filled in.
        /// </summary>
        void SolveSelectInteraction();

        // Reference: https://stackoverflow.com/questions/3473268/c-sharp-and-interface-with-optional-parameter-error-cs0523
        void SolveSelectInteraction(UIButton p_button = null);
        void SolveDeselectInteraction(List<KeyDrag<T>> p_keys, List<SlotDrag <T>> p_slots);
        void SolveSlotSelectInteraction(SlotDrag<T> p_slot);
        void SolveSlotSelectInteraction(List<SlotDrag<T>> p_slots);
        void SolveSlotDeselectInteraction(List<SlotDrag<T>> p_slots);
        void SolveKeySelectInteraction(KeyDrag<T> p_key);
        void SolveKeySelectInteraction(List<KeyDrag<T>> p_keys);
        void SolveKeyDeselectInteraction(List<KeyDrag<T>> p_keys);
        void SolveKeyInteraction(KeyDrag<T> p_key);
        void SolveSlotInteraction(SlotDrag<T> p_slot);
        void Select();
        void Deselect();
    }
}
