/*
 * Keeps a static record, per drag menu id, of which keys are selected. Select adds the key under
 * its DragMenuId once and sets the shared selection flag; Deselect and destruction take it out
 * again.
 */
using System.Collections.Generic;

namespace WelbeVel.UI.SK
{
    /// <summary>
    /// A key that can be selected. Selected keys are listed per drag menu id in
    /// S_dicCurSelectedKeys, which SlotAndKeySelectionHelper reads.
    /// </summary>
    public abstract class KeySelect<T> : KeyDrag<T>
    {
        public static Dictionary<string, List<KeyDrag<T>>> S_dicCurSelectedKeys = new Dictionary<string, List<KeyDrag<T>>>();

        public string DragMenuId;

        public override void Select()
        {
            base.Select();

            List<KeyDrag<T>> keys;
            // DragMenuId must be set before Select or Deselect, since Dictionary throws on a null
            // key. The first key selected under an id creates that id's list.
            if (!S_dicCurSelectedKeys.TryGetValue(DragMenuId, out keys))
            {
                keys = new List<KeyDrag<T>>();
                S_dicCurSelectedKeys.Add(DragMenuId, keys);
            }
            if (!keys.Contains(this))
                keys.Add(this);
            SlotAndKeySelectionHelper.HasSelection = true;
        }

        public override void Deselect()
        {
            base.Deselect();

            List<KeyDrag<T>> keys;
            // A list that empties stays in the dictionary, and removing a key that isn't listed
            // does nothing.
            if (S_dicCurSelectedKeys.TryGetValue(DragMenuId, out keys))
                keys.Remove(this);
        }

        protected override void OnDestroy()
        {
            // Deselects before the base teardown, so a destroyed key is not left in the static
            // list.
            Deselect();
            base.OnDestroy();
        }
    }
}
