/*
 * Runs a scripted equipment-screen tutorial on top of EquipmentManager. A TutorialState value
 * moves forward only through NextState. The selection, equip and combine hooks each turn the page
 * of TutorialNarrative through NextChapter when the action matching the current state happens.
 * OnEnable resets the state and seeds a single generated cannon. OnDisable clears equipped slots,
 * chapter helpers and the escape registration, so the next opening starts over. Purchases through
 * this manager always report success.
 */
using I2.Loc;
using WelbeVel.Tools;
using System.Collections.Generic;
using Vector3 = UnityEngine.Vector3;
using WelbeVel.Tutorial;
using WelbeVel.UI;
using UnityEngine;

namespace WelbeVel.Equipment
{
    public class TutorialEquipmentManager : EquipmentManager
    {
        /// <summary>
        /// Order matters: NextState increments the value, so the steps run in declaration order and
        /// NumberOfTypes marks the end.
        /// </summary>
        enum TutorialState
        {
            None,
            SelectItem,
            SelectSlot,
            PressEquip,
            SelectItemAndSlot,
            PressSwitch,
            PressCombine,
            ProceedWithCombine,
            NumberOfTypes,
        }

        TutorialState tutorialState;

        [Header("TutorialManager")]
        public TutorialChapter TutorialNarrative;

        /// <summary>
        /// These track the two-part requirement of SelectItemAndSlot. doneAction1 records an
        /// equipment slot selection and doneAction2 an inventory selection, and both must be set,
        /// in either order, before the chapter advances.
        /// </summary>
        bool doneAction1;
        bool doneAction2;

        protected override bool InitOnEnable
        {
            get
            {
                return false;
            }
        }
        protected override void OnEnable()
        {
            // Every opening restarts at None and shows zero stats.
            tutorialState = TutorialState.None;
            Stats.SetStats(0, 0, 0);
            ShipSelectStats.SetStats(0, 0, 0);
            // Inventory data is replaced, not appended, so only the one generated cannon is
            // offered.
            data.Clear();
            data.Add(new EquipmentData(EquipmentData.Generate(0, 0, EquipmentType.Cannon), true));
           
            // Before initialization the refresh is skipped; the inventory and category 0 are
            // redrawn only when the manager is already set up.
            if (initialized)
            {
                UpdateInventory();
                CategoryIndexChanged(0);
            }

            // Escape at tutorial priority closes the current menu, and OnDisable unregisters it.
            Singleton<EscapeHandler>.Instance.Register(EscapeHandler.Priority.Tutorial, () =>
            {
                MenuManager.Instance.CloseCurrentMenu();
            });
        }

        protected override void InitEquipment()
        {
            // Three placeholder entries, one each for Cannon, Sail and Hull in that order, form
            // the equipped save data.
            List<ItemData> equipmentDatas = new List<ItemData>();

            equipmentDatas.Add(NullableItemData(new ItemData(), EquipmentType.Cannon));
            equipmentDatas.Add(NullableItemData(new ItemData(), EquipmentType.Sail));
            equipmentDatas.Add(NullableItemData(new ItemData(), EquipmentType.Hull));

            _equipmentSaveData = equipmentDatas.ToArray();
        }

        protected override void OnDisable()
        {
            Inspector.Close();
            int length = Categories.Length;
            for (int i = 0; i < length; i++)
            {
                // Clearing the first equipped slot of each category undoes what the player
                // equipped during the tutorial.
                if (Categories[i] != null && Categories[i].Equipped.Length > 0)
                {
                    Categories[i].Equipped[0] = null;
                }
            }

            CategorySwitchMenu.SelectedIndex = 0;

            length = TutorialNarrative.chapters.Length;
            for (int i = 0; i < length; i++)
            {
                if (TutorialNarrative.chapters[i].UIHelper != null)
                {
                    TutorialNarrative.chapters[i].UIHelper.SetActive(false);
                }
            }
            Singleton<EscapeHandler>.Instance.UnRegister(EscapeHandler.Priority.Tutorial);
        }
        protected override void RegisterTutorial()
        {
          
        }

        /// <summary>
        /// From None, the eighth call reaches NumberOfTypes and closes the menu; both action flags
        /// reset on every step.
        /// </summary>
        public void NextState()
        {
            tutorialState++;
            doneAction1 = false;
            doneAction2 = false;

            switch (tutorialState)
            {
                case TutorialState.None:
                    break;
                case TutorialState.SelectItem:
                    break;
                case TutorialState.SelectSlot:
               
                    break;
                case TutorialState.PressEquip:
                    break;
                case TutorialState.SelectItemAndSlot:
                    // Adds a second generated cannon to the cannon category and refreshes the
                    // view.
                    Category itemManagerCategory = System.Array.Find(Categories, x => x.Type == EquipmentType.Cannon);
                    itemManagerCategory.Inventory.Add(new EquipmentData(EquipmentData.Generate(1, 1, EquipmentType.Cannon), true));
                    Refresh();

                    // A slot selected before this step already counts toward the two-part
                    // requirement, so the player then needs only to pick the inventory item.
                    doneAction1 = curEquipmentIndex != -1 || curEquipmentItem != null;
                    break;
                case TutorialState.PressSwitch:
                    break;
                case TutorialState.PressCombine:
                    break;
                case TutorialState.ProceedWithCombine:
                    break;
                case TutorialState.NumberOfTypes:
                    MenuManager.Instance.CloseCurrentMenu();
                    break;
                default:
                    break;
            }
        }

        void NextChapter()
        {
            TutorialNarrative.NextPage();
        }

        protected override void OnEquipmentSelected(ItemData item)
        {
            base.OnEquipmentSelected(item);
            switch (tutorialState)
            {
                case TutorialState.SelectSlot:
                    NextChapter();
                    break;
                case TutorialState.SelectItemAndSlot:
                    doneAction1 = true;
                    // The chapter advances only when the inventory half is also done; otherwise
                    // the GUI input named Tut_UnEquip is turned off.
                    if (doneAction2)
                    {
                        NextChapter();
                    }
                    else
                    {
                        GUIInputController.Instance.TurnOffByName("Tut_UnEquip");
                    }
                    break;
            }
        }
        protected override void OnEquipmentDeselected()
        {
            base.OnEquipmentDeselected();
            switch (tutorialState)
            {
                case TutorialState.SelectItemAndSlot:
                    // Deselecting undoes this half, so both selections must be held at once.
                    doneAction1 = false;
                  
                    break;
            }
        }
        protected override void OnInventorySelected(ItemData item)
        {
            base.OnInventorySelected(item);
            switch (tutorialState)
            {
                case TutorialState.SelectItem:
                    NextChapter();
                    // After advancing, both the equipment and inventory selections are cleared.
                    EquipmentDeselected();
                    curInventoryCategory.Slots.ResetSelection();
                    break;
                case TutorialState.SelectItemAndSlot:
                    doneAction2 = true;
                    if (doneAction1)
                    {
                        NextChapter();
                    }
                    break;
            }
        }
        protected override void OnInventoryDeselected()
        {
            base.OnInventoryDeselected();
            switch (tutorialState)
            {
                case TutorialState.SelectItemAndSlot:
                    doneAction2 = false;
                 
                    break;
                case TutorialState.PressSwitch:
                    // Deselecting here immediately reselects the first inventory item of the
                    // current category, so an item stays selected during this step.
                    InventorySelected(curInventoryCategory.Inventory[0], false);
                    break;
            }
        }
        protected override void OnEquip(ItemData previous, ItemData current)
        {
            base.OnEquip(previous, current);
            switch (tutorialState)
            {
                case TutorialState.PressEquip:
                // Equipping advances the chapter in both the PressEquip and PressSwitch steps.
                case TutorialState.PressSwitch:
                    NextChapter();
                    break;
            }
        }
        protected override void OnCombineOpened()
        {
            switch (tutorialState)
            {
                case TutorialState.PressCombine:
                    NextChapter();
                
                    break;
            }
        }
        protected override void OnCombine(ItemData source, ItemData target)
        {
            base.OnCombine(source, target);
            switch (tutorialState)
            {
                case TutorialState.ProceedWithCombine:
                    NextChapter();
                    break;
            }
        }
        protected override void OnCategoryChanged(ItemManager.Category category)
        {
            base.OnCategoryChanged(category);
           
        }
        protected override bool PurchaseItem(ItemData item)
        {
            // Reports success without further work.
            return true;
        }
    }
}
