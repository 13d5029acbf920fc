using DG.Tweening;
using UnityEngine;

namespace WelbeVel.UI.SK
{
    /// <summary>
    /// A key: the visible item that sits on a slot. It lives outside the slot's hierarchy, so
    /// the slot list sizes and places it on its slot after every move.
    /// </summary>
    public class KeyDrag<T> : UIDraggable
    {
        public T item;

        /// <summary>
        /// The slot the key is attached to, or null.
        /// </summary>
        public SlotDrag<T> CurSlot { get; set; }

        /// <summary>
        /// Size along the scroll axis; 0 or below takes the slot's own size.
        /// </summary>
        public float KeySize = -1;

        public virtual void Select()
        {
            Selected = true;
        }

        public virtual void Deselect()
        {
            Selected = false;
        }

        /// <summary>
        /// Stops any move or scale tween running on the key.
        /// </summary>
        public virtual void KillTweens()
        {
            transform.DOKill();
        }

        public virtual void SetKeySizeOnSlot(SlotDrag<T> slot)
        {
            RectTransform keyRect = transform as RectTransform;
            RectTransform slotRect = slot != null ? slot.transform as RectTransform : null;
            if (keyRect == null || slotRect == null)
                return;

            Vector2 size = slotRect.sizeDelta;
            if (KeySize > 0)
            {
                size.x = Mathf.Min(size.x, KeySize);
                size.y = Mathf.Min(size.y, KeySize);
            }
            keyRect.sizeDelta = size;
        }

        /// <summary>
        /// Puts the key on its slot; a key without a slot stays where it is.
        /// </summary>
        public virtual void SetKeyPositionOnSlot()
        {
            if (CurSlot != null)
            {
                transform.position = CurSlot.transform.position;
            }
        }
    }
}
