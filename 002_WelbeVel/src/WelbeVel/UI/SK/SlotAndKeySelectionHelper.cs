/*
 * Static helpers for slot-and-key selection: looking up the slots or keys selected under a menu
 * id, and deselecting list entries by a DeselectionMethod. The lookups read static dictionaries on
 * SlotSelect<T> and KeySelect<T>. Those exist once per item type T, so selections of different
 * types are kept apart.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI.SK
{
    /// <summary>
    /// DeselectNone and Default both leave every entry selected in the Solve methods here.
    /// </summary>
    public enum DeselectionMethod
    {
        DeselectFirst,
        DeselectLast,
        DeselectNone,
        DeselectAll,
        Default
    }

    public static class SlotAndKeySelectionHelper
    {      
        public static bool HasSelection = false;

        /// <summary>
        /// Returns the list stored under the id, not a copy, or null when the id has no entry, so
        /// callers get null rather than an empty list.
        /// </summary>
        public static List<SlotDrag<T>> GetSelectedSlots<T>(string p_dragMenuId)
        {
            if (SlotSelect<T>.S_dicCurSelectedSlots.ContainsKey(p_dragMenuId) && SlotSelect<T>.S_dicCurSelectedSlots.Count > 0)
                return SlotSelect<T>.S_dicCurSelectedSlots[p_dragMenuId];

            return null;
        }

        public static List<KeyDrag<T>> GetSelectedKeys<T>(string p_dragMenuId)
        {
            if (KeySelect<T>.S_dicCurSelectedKeys.ContainsKey(p_dragMenuId) && KeySelect<T>.S_dicCurSelectedKeys.Count > 0)
                return KeySelect<T>.S_dicCurSelectedKeys[p_dragMenuId];

            return null;
        }

        /// <summary>
        /// Empty lists are handled: First and Last are guarded by the count check and All runs no
        /// loop. The count is read once before any Deselect call.
        /// </summary>
        public static void SolveKeyDeselectInteraction<T>(DeselectionMethod p_method, List<KeyDrag<T>> p_keys)
        {
            int maxCount = p_keys.Count;

            switch (p_method)
            {
                case DeselectionMethod.DeselectFirst:
                    {
                        if (p_keys.Count > 0)
                            p_keys[0].Deselect();
                    }
                    break;
                case DeselectionMethod.DeselectLast:
                    {
                        if (p_keys.Count > 0)
                            p_keys[maxCount - 1].Deselect();
                    }
                    break;
                case DeselectionMethod.DeselectNone:
                    {

                    }
                    break;
                case DeselectionMethod.DeselectAll:
                    {
                        for (int j = 0; j < maxCount; ++j)
                            p_keys[j].Deselect();
                    }
                    break;
                case DeselectionMethod.Default:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors SolveKeyDeselectInteraction for slots: first, last, all or none of the list are
        /// deselected.
        /// </summary>
        public static void SolveSlotDeselectInteraction<T>(DeselectionMethod p_method, List<SlotDrag<T>> p_slots)
        {
            int maxCount = p_slots.Count;

            switch (p_method)
            {
                case DeselectionMethod.DeselectFirst:
                    {
                        if (p_slots.Count > 0)
                            p_slots[0].Deselect();
                    }
                    break;
                case DeselectionMethod.DeselectLast:
                    {
                        if (p_slots.Count > 0)
                            p_slots[maxCount - 1].Deselect();
                    }
                    break;
                case DeselectionMethod.DeselectNone:
                    {

                    }
                    break;
                case DeselectionMethod.DeselectAll:
                    {
                        for (int j = 0; j < maxCount; ++j)
                            p_slots[j].Deselect();
                    }
                    break;
                case DeselectionMethod.Default:
                    {

                    }
                    break;
            }
        }
    }
}
