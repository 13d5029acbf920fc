using System;
using UnityEngine;

namespace WelbeVel.Equipment
{
    /// <summary>
    /// The slots of one equipment category. Only the first SlotAmount slots are in use; one of them
    /// can be selected, which OnSlotSelected reports.
    /// </summary>
    public partial class ItemSlotGroup : MonoBehaviour
    {
        public ItemSlot[] Slots = new ItemSlot[0];

        public Action<int> OnSlotSelected;

        public int SlotAmount { get; protected set; } = -1;
        public int SelectedIndex { get; protected set; } = -1;

        /// <summary>
        /// The slots in use (all of them until SetSlotAmount limits them).
        /// </summary>
        public int Count
        {
            get { return SlotAmount < 0 ? Slots.Length : Mathf.Min(SlotAmount, Slots.Length); }
        }

        public void SetSlotAmount(int amount)
        {
            SlotAmount = Mathf.Max(0, amount);
            for (int i = 0; i < Slots.Length; i++)
            {
                if (Slots[i] != null)
                    Slots[i].gameObject.SetActive(i < SlotAmount);
            }

            if (SelectedIndex >= SlotAmount)
                ResetSelection();
        }

        public void SelectSlot(int index)
        {
            if (index < 0 || index >= Count)
                return;

            SelectedIndex = index;
            if (OnSlotSelected != null)
                OnSlotSelected(index);
        }

        public void ResetSelection()
        {
            SelectedIndex = -1;
        }
    }
}
