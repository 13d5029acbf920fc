using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI.SK
{
    /// <summary>
    /// A slot keys are dropped on. In a SlotScroll it shows the list entry at ItemIndex by
    /// spawning (once) and placing a key carrying that item; an empty entry hides the key.
    /// </summary>
    public class SlotDrag<T> : UIDroppable
    {
        public List<KeyDrag<T>> AttachedKeys = new List<KeyDrag<T>>();

        public int ItemIndex { get; set; }

        protected KeyDrag<T> _keyPrefab;
        protected Transform _keyParent;
        protected KeyDrag<T> _scrollKey;

        /// <summary>
        /// Binds the slot to a scroll list entry and sizes it along the scroll axis.
        /// </summary>
        public virtual void InitSliderSlot(SlotScroll<T> scroll, int index, List<T> items, KeyDrag<T> keyPrefab, Transform keyParent, float slotSize, float keySize)
        {
            ItemIndex = index;
            _keyPrefab = keyPrefab;
            _keyParent = keyParent != null ? keyParent : transform.parent;

            RectTransform slotRect = transform as RectTransform;
            if (slotRect != null && slotSize > 0)
            {
                Vector2 size = slotRect.sizeDelta;
                size.x = slotSize;
                size.y = slotSize;
                slotRect.sizeDelta = size;
            }

            if (keyPrefab != null)
            {
                keyPrefab.KeySize = keySize;
            }

            if (index >= 0 && index < items.Count)
            {
                SetScrollItem(items[index]);
            }
        }

        public int GetScrollIndex()
        {
            return ItemIndex;
        }

        public virtual void SetScrollItem(T item)
        {
            if (EqualityComparer<T>.Default.Equals(item, default(T)))
            {
                if (_scrollKey != null)
                {
                    AttachedKeys.Remove(_scrollKey);
                    _scrollKey.CurSlot = null;
                    _scrollKey.gameObject.SetActive(false);
                }
                return;
            }

            if (_scrollKey == null)
            {
                if (_keyPrefab == null)
                    return;
                _scrollKey = Instantiate(_keyPrefab, _keyParent);
            }

            _scrollKey.gameObject.SetActive(true);
            _scrollKey.item = item;
            _scrollKey.CurSlot = this;
            if (!AttachedKeys.Contains(_scrollKey))
                AttachedKeys.Add(_scrollKey);

            _scrollKey.SetKeySizeOnSlot(this);
            _scrollKey.SetKeyPositionOnSlot();
        }

        public virtual void Select()
        {
            Selected = true;
        }

        public virtual void Deselect()
        {
            Selected = false;
        }

        /// <summary>
        /// What dropping enteringKey here does: an empty slot takes it, an occupied one sends it
        /// back.
        /// </summary>
        public virtual KeyInteraction CheckItemSlotProperties(KeyDrag<T> p_enteringKey, KeyDrag<T> p_occupyingKey = null)
        {
            return p_occupyingKey == null ? KeyInteraction.Attach : KeyInteraction.Reset;
        }
    }
}
