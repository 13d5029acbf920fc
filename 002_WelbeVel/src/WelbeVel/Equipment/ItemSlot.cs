using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.Equipment
{
    /// <summary>
    /// One equipment slot on the ship screen: shows the item it holds, can be marked as a
    /// comparison target and dimmed as a preview. Belongs to an ItemSlotGroup; pressing it selects it
    /// there.
    /// </summary>
    public partial class ItemSlot : MonoBehaviour, IPointerClickHandler
    {
        public Image Icon;

        /// <summary>
        /// The item in the slot; null or an empty item when the slot is empty.
        /// </summary>
        public ItemData CurItem { get; protected set; }

        /// <summary>
        /// Whether the slot can take the item being offered.
        /// </summary>
        protected bool isCompatible = true;

        protected virtual void Awake()
        {
            if (Icon == null)
                Icon = GetComponent<Image>();
        }

        /// <summary>
        /// Redraws the item, which may have changed while the slot was hidden; a slot that was never
        /// given one waits for UpdateItem.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (CurItem != null)
                UpdateItem(CurItem);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            ItemSlotGroup group = GetComponentInParent<ItemSlotGroup>();
            if (group != null)
                group.SelectSlot(Array.IndexOf(group.Slots, this));
        }

        // Hooks for slots built on this one.
        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void UpdateItem(ItemData item)
        {
            CurItem = item;
            if (Icon != null)
            {
                bool hasItem = item != null && !item.IsEmpty;
                Icon.sprite = hasItem ? item.Icon : null;
                Icon.enabled = hasItem && item.Icon != null;
            }
        }

        /// <summary>
        /// Shows (state true) or hides how item compares with the slot's own item.
        /// </summary>
        public virtual void SetComparison(bool state, ItemData item)
        {
        }

        public virtual void TogglePreview(bool state, bool active)
        {
        }
    }
}
