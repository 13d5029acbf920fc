using UnityEngine;

namespace WelbeVel.Equipment
{
    /// <summary>
    /// The panel that shows the selected equipment slot and inventory item side by side, with a
    /// preview of combining them.
    /// </summary>
    public partial class ItemInspector : MonoBehaviour
    {
        public ItemSlot EquipmentSelection;
        public ItemSlot InventorySelection;
        public GameObject Preview;

        public void SetEquipmentSelection(ItemData item)
        {
            if (EquipmentSelection != null)
                EquipmentSelection.UpdateItem(item);
        }

        public void SetInventorySelection(ItemData item)
        {
            if (InventorySelection != null)
                InventorySelection.UpdateItem(item);
        }

        public void OpenPreview()
        {
            if (Preview != null)
                Preview.SetActive(true);
        }

        public void ClosePreview()
        {
            if (Preview != null)
                Preview.SetActive(false);
        }

        /// <summary>
        /// Clears both selections and closes the preview.
        /// </summary>
        public void Close()
        {
            SetEquipmentSelection(null);
            SetInventorySelection(null);
            ClosePreview();
        }
    }
}
