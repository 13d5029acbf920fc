/*
 * Base for a treasure slot screen. On Awake it loads the saved chest list from the
 * TreasuryItemsData asset and builds one clickable slot for each of MaxSlots. Each slot passes its
 * index to ShowTreasure, which derived screens override. While enabled, the screen listens to
 * language changes and to the data's OnChanged action, and both lead to OnChanged, which refreshes
 * the cached positions of slot-only chests. GetTreasureContainsList turns type names into a
 * comma-separated display list of their static ItemName values.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Utility;

namespace WelbeVel.MiniGames.Treasury
{
    public abstract class BaseTreasureUI : MonoBehaviour
    {
        [Header("Treasury Data")]
        public TreasuryItemsData Data;

        [Header("Slot")]
        public TreasurySlotItem TreasurySlotPrefab;
        public Transform SlotParent;

        protected TreasurySlotItem[] SlotItems;
        /// <summary>
        /// Positions in Data.TreasureSaveData of the entries marked SlotOnly, rebuilt on every
        /// OnChanged; for example, saved flags true, false, true give 0 and 2.
        /// </summary>
        protected List<int> _slotOnlyTreasureIndex = new List<int>();

        protected virtual void Awake()
        {
            Data.Load();
            CreateSlotItems();
        }

        protected virtual void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += SetLocalizationText;
            Data.OnChanged += OnChanged;
            // Runs once at once, so slot indexes and texts are current without waiting for a
            // language change or a data event.
            SetLocalizationText();
        }

        protected virtual void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
            // Removing both handlers keeps language and data events from reaching this screen
            // while it is disabled.
            Data.OnChanged -= OnChanged;
        }

        protected virtual void CreateSlotItems()
        {
            SlotItems = new TreasurySlotItem[Data.MaxSlots];
            for (int i = 0; i < Data.MaxSlots; i++)
            {
                GameObject slot = Instantiate(TreasurySlotPrefab.gameObject, SlotParent);
                UtilityFunctions.ResetLocalRectTransform((RectTransform)slot.transform);
                SlotItems[i] = slot.GetComponent<TreasurySlotItem>();
            }
            for (int i = 0; i < SlotItems.Length; i++)
            {
                // Copies the loop counter so each listener captures its own slot index instead of
                // the shared variable.
                int tempIndex = i;
                SlotItems[i].Button.onClick.AddListener(() =>
                {
                    ShowTreasure(tempIndex);
                });
            }
        }

        protected string GetTreasureContainsList(string[] StringTypes)
        {
            string itemName = string.Empty;
            if (StringTypes != null)
            {
                for (int j = 0; j < StringTypes.Length; j++)
                {
                    // Reads the public static ItemName property of each named type, such as the
                    // treasure reward classes, and joins the names with ", ".
                    Type t = Type.GetType(StringTypes[j]);
                    PropertyInfo p = t.GetProperty("ItemName", BindingFlags.Static | BindingFlags.Public );
                    if (p != null)
                    {
                        string name = p.GetValue(null, null) as string;
                        itemName += name;
                        if (j + 1 < StringTypes.Length)
                        {
                            itemName += ", ";
                        }
                    }
                }
            }
            return itemName;
        }

        protected virtual void SetLocalizationText()
        {
            OnChanged();
        }

        protected virtual void OnChanged()
        {
            _slotOnlyTreasureIndex = Data.GetSavedSlotOnlyTreasureIndex();
        }

        protected virtual void ShowTreasure(int index)
        {
           
        }
    }
}
