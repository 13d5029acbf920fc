using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Equipment
{
    /// <summary>
    /// Base of the equipment screen: the owned items (data) sorted into categories by type, each
    /// with its equipped slots and its inventory; selecting an inventory item and a slot, and
    /// equipping, unequipping and combining them (the screen's list and buttons). Subclasses react
    /// through the On... hooks.
    /// </summary>
    public abstract partial class ItemManager : MonoBehaviour
    {
        /// <summary>
        /// One kind of equipment: its slots, what is equipped in them and the owned items of that
        /// kind not equipped.
        /// </summary>
        [Serializable]
        public partial class Category
        {
            public EquipmentType Type;
            public ItemSlotGroup Slots;

            /// <summary>
            /// Shows Inventory; selecting an entry selects that item.
            /// </summary>
            public PartScroll InventoryList;

            [NonSerialized] public ItemData[] Equipped = new ItemData[0];
            [NonSerialized] public List<ItemData> Inventory = new List<ItemData>();
        }

        public Category[] Categories = new Category[0];
        public UISwitchMenu CategorySwitchMenu;
        public ItemInspector Inspector;

        [Header("Buttons")]
        public UIButton EquipButton;
        public UIButton UnequipButton;

        /// <summary>
        /// Opens the combine step: the inspector's preview of the two selections.
        /// </summary>
        public UIButton CombineButton;

        /// <summary>
        /// The combine step's button that combines them.
        /// </summary>
        public UIButton ProceedCombineButton;

        /// <summary>
        /// Every owned item not equipped, over all categories.
        /// </summary>
        protected List<ItemData> data = new List<ItemData>();

        /// <summary>
        /// Slots per type, from each category's slot group.
        /// </summary>
        protected Dictionary<EquipmentType, int> slotAmounts = new Dictionary<EquipmentType, int>();

        protected Category curInventoryCategory;
        protected Category curEquipmentCategory;
        protected ItemData curInventoryItem;
        protected ItemData curEquipmentItem;
        protected int curEquipmentIndex = -1;

        protected virtual void Awake()
        {
            foreach (Category category in Categories)
            {
                if (category != null)
                    slotAmounts[category.Type] = category.Slots != null ? category.Slots.Slots.Length : 0;
            }

            if (EquipButton != null)
                EquipButton.onClick.AddListener(Equip);
            if (UnequipButton != null)
                UnequipButton.onClick.AddListener(Unequip);
            if (CombineButton != null)
                CombineButton.onClick.AddListener(OpenCombine);
            if (ProceedCombineButton != null)
                ProceedCombineButton.onClick.AddListener(Combine);
        }

        protected virtual void OnEnable()
        {
            if (CategorySwitchMenu != null)
                CategorySwitchMenu.OnSelected += CategoryIndexChanged;
        }

        protected virtual void OnDisable()
        {
            if (CategorySwitchMenu != null)
                CategorySwitchMenu.OnSelected -= CategoryIndexChanged;
        }

        protected virtual void Start()
        {
            foreach (Category category in Categories)
            {
                if (category == null)
                    continue;

                category.Equipped = GetEquippedItems(category.Type);
                if (category.Slots != null)
                {
                    Category slotCategory = category;
                    category.Slots.OnSlotSelected = index => EquipmentSelected(index, slotCategory);
                }
                if (category.InventoryList != null)
                {
                    category.InventoryList.OnItemSelected = InventorySelected;
                    category.InventoryList.OnItemDeselected = InventoryDeselected;
                    category.InventoryList.OnItemDragEnded = InventoryDragEnded;
                }
            }

            UpdateInventory();
            CategoryIndexChanged(0);
        }

        /// <summary>
        /// The items equipped in the slots of a type; empty slots hold null.
        /// </summary>
        protected virtual ItemData[] GetEquippedItems(EquipmentType type)
        {
            int count;
            slotAmounts.TryGetValue(type, out count);
            return new ItemData[count];
        }

        /// <summary>
        /// Stands an empty item of the type in for a missing one.
        /// </summary>
        protected virtual ItemData NullableItemData(ItemData _item, EquipmentType type = EquipmentType.NotAnEquip)
        {
            if (_item != null)
                return _item;

            ItemData empty = new ItemData();
            empty.Type = type;
            return empty;
        }

        /// <summary>
        /// Sorts data into the categories' inventories and redraws the slots.
        /// </summary>
        protected void UpdateInventory()
        {
            foreach (Category category in Categories)
            {
                if (category == null)
                    continue;

                category.Inventory = data.FindAll(x => x != null && x.Type == category.Type);
            }

            Refresh();
        }

        /// <summary>
        /// Redraws every inventory list and every slot with what is equipped in it.
        /// </summary>
        protected void Refresh()
        {
            foreach (Category category in Categories)
            {
                if (category != null && category.InventoryList != null)
                    category.InventoryList.UpdateElements(category.Inventory);

                if (category == null || category.Slots == null)
                    continue;

                ItemSlot[] slots = category.Slots.Slots;
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i] != null)
                        slots[i].UpdateItem(i < category.Equipped.Length ? category.Equipped[i] : null);
                }
            }
        }

        protected void CategoryIndexChanged(int index)
        {
            if (Categories == null || index < 0 || index >= Categories.Length)
                return;

            curInventoryCategory = Categories[index];
            OnCategoryChanged(curInventoryCategory);
        }

        protected virtual void OnCategoryChanged(Category category)
        {
            if (curInventoryItem != null && curInventoryItem.Type != category.Type)
                InventoryDeselected();
        }

        protected virtual void InventorySelected(ItemData item)
        {
            InventorySelected(item, true);
        }

        /// <summary>
        /// Selects an inventory item; notify false leaves OnInventorySelected out.
        /// </summary>
        protected void InventorySelected(ItemData item, bool notify)
        {
            curInventoryItem = item;
            if (item != null)
                curInventoryCategory = Array.Find(Categories, x => x != null && x.Type == item.Type) ?? curInventoryCategory;

            if (Inspector != null)
                Inspector.SetInventorySelection(item);

            if (notify)
                OnInventorySelected(item);
        }

        protected void InventoryDeselected()
        {
            curInventoryItem = null;
            foreach (Category category in Categories)
            {
                if (category != null && category.InventoryList != null)
                    category.InventoryList.ResetSelection();
            }
            if (Inspector != null)
                Inspector.SetInventorySelection(null);

            OnInventoryDeselected();
        }

        protected void EquipmentSelected(int index, Category category)
        {
            if (category == null || index < 0 || index >= category.Equipped.Length)
                return;

            curEquipmentCategory = category;
            curEquipmentIndex = index;
            curEquipmentItem = category.Equipped[index];

            if (Inspector != null)
                Inspector.SetEquipmentSelection(curEquipmentItem);

            OnEquipmentSelected(curEquipmentItem);
        }

        protected void EquipmentDeselected()
        {
            curEquipmentIndex = -1;
            curEquipmentItem = null;
            if (Inspector != null)
                Inspector.SetEquipmentSelection(null);

            OnEquipmentDeselected();
        }

        protected virtual void OnInventorySelected(ItemData item) { }
        protected virtual void OnInventoryDeselected() { }
        protected virtual void OnEquipmentSelected(ItemData item) { }
        protected virtual void OnEquipmentDeselected() { }
        protected virtual void OnCombineOpened() { }
        protected virtual void OnCombine(ItemData source, ItemData target) { }
        protected virtual void OnEquip(ItemData previous, ItemData current) { }
        protected virtual void OnUnequip(ItemData item) { }

        /// <summary>
        /// The combine button: opens the combine step for the selected items.
        /// </summary>
        protected void OpenCombine()
        {
            if (Inspector != null)
                Inspector.OpenPreview();

            OnCombineOpened();
        }

        /// <summary>
        /// Puts the selected inventory item into the selected slot of its kind; what was there goes
        /// back to the inventory.
        /// </summary>
        protected virtual void Equip()
        {
            Category category = curEquipmentCategory;
            ItemData current = curInventoryItem;
            if (category == null || current == null || current.IsEmpty || current.Type != category.Type ||
                curEquipmentIndex < 0 || curEquipmentIndex >= category.Equipped.Length)
                return;

            ItemData previous = category.Equipped[curEquipmentIndex];
            category.Equipped[curEquipmentIndex] = current;
            data.Remove(current);
            if (previous != null && !previous.IsEmpty)
                data.Add(previous);

            curEquipmentItem = current;
            if (Inspector != null)
                Inspector.SetEquipmentSelection(curEquipmentItem);
            UpdateInventory();
            OnEquip(previous, current);
            InventoryDeselected();
        }

        /// <summary>
        /// Empties the selected slot; its item goes back to the inventory.
        /// </summary>
        protected virtual void Unequip()
        {
            Category category = curEquipmentCategory;
            if (category == null || curEquipmentIndex < 0 || curEquipmentIndex >= category.Equipped.Length)
                return;

            ItemData item = category.Equipped[curEquipmentIndex];
            if (item == null || item.IsEmpty)
                return;

            category.Equipped[curEquipmentIndex] = NullableItemData(null, category.Type);
            data.Add(item);
            curEquipmentItem = category.Equipped[curEquipmentIndex];
            if (Inspector != null)
                Inspector.SetEquipmentSelection(curEquipmentItem);
            UpdateInventory();
            OnUnequip(item);
        }

        /// <summary>
        /// Merges the selected inventory item into the selected equipped item of its type: the equipped one
        /// gains the other's value as upgrade, and the other is used up.
        /// </summary>
        protected virtual void Combine()
        {
            ItemData source = curInventoryItem;
            ItemData target = curEquipmentItem;
            if (source == null || target == null || source.IsEmpty || target.IsEmpty || source == target || source.Type != target.Type)
                return;

            target.Upgrade(source.GetValue());
            data.Remove(source);
            UpdateInventory();
            OnCombine(source, target);
            InventoryDeselected();
            if (Inspector != null)
                Inspector.ClosePreview();
        }

        /// <summary>
        /// Clears both selections.
        /// </summary>
        protected virtual void OnInspectorReset()
        {
            curInventoryItem = null;
            curEquipmentItem = null;
            curEquipmentIndex = -1;
            if (Inspector != null)
                Inspector.ClosePreview();
        }

        /// <summary>
        /// Dragging an equipped item selects its slot.
        /// </summary>
        protected virtual void EquipmentDragStarted(int index, Category category, int categoryIndex = -1)
        {
            if (categoryIndex >= 0)
                CategoryIndexChanged(categoryIndex);

            EquipmentSelected(index, category);
        }

        /// <summary>
        /// Dropping an inventory item while a slot is selected equips it there.
        /// </summary>
        protected virtual void InventoryDragEnded()
        {
            if (curInventoryItem != null && curEquipmentIndex != -1)
                Equip();
        }
    }
}
