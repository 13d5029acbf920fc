/*
 * Runs the shipyard equipment screen for the current ship on top of ItemManager. OnEnable rebuilds
 * its state when the cached state is stale: the owned-item list, the ship's base damage, health
 * and speed, and the equipped slots read back from saved strings. Equipped items are pulled out of
 * the inventory and their stats are added to both stat panels. Selection, equip, unequip and merge
 * callbacks keep the panels in step through AddDeltaToStats and show previews through
 * GetDeltaStats. Back, called by the menu or by OnDisable, writes every category's slots and
 * inventory back to the ship save and the account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelbeVel.Audio;
using WelbeVel.Equipment;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using WelbeVel.UI;
using DG.Tweening;

public class EquipmentManager : ItemManager
{
    public static Color CommonColor = new Color(1f, 1f, 1f, 0.7f);
    public static Color RareColor = new Color(0f, 1f, 0f, 0.7f);
    public static Color EpicColor = new Color(0f, 0.76f, 1f, 0.7f);
    public static Color LegendaryColor = new Color(1f, 0.5f, 0f, 0.7f);

    /// <summary>
    /// These three constants are not read in this class; EquipmentStats.SetStats uses the same 15
    /// as its crew base.
    /// </summary>
    public const float BASE_RELOAD = 2.5f;
    public const int BASE_SPEED = 150;
    public const int BASE_CREW = 15;
    /// <summary>
    /// Stats is the panel that gets previews; ShipSelectStats receives the same absolute and delta
    /// updates, so both totals stay equal.
    /// </summary>
    public EquipmentStats Stats;
    public EquipmentStats ShipSelectStats;
    public GameObject NotEnoughCrewWarning;
    private CanvasGroup _crewWarning;
    private EquipmentData curInventory;
    private EquipmentData curEquipment;
    public GameObject ItemMenu;
    [Header("Tutorial")]
    [MenuName]
    public string TutorialMenu;

    /// <summary>
    /// -1 means nothing has been loaded yet; together with lastShip and dataChanged it decides in
    /// OnEnable whether the cached lists must be rebuilt.
    /// </summary>
    private int lastCount = -1;
    private string lastShip;
    /// <summary>
    /// Slot count for the Cannon and Sail categories, derived in OnEnable from the ship's fifth
    /// upgrade entry and never below 1.
    /// </summary>
    private int baseSlots = 1;

    private PlayerShipData curShipData;
    private ShipStats curSaveData;

    /// <summary>
    /// Holds the Cannon and Sail categories, the only ones resized to baseSlots; Hull is not
    /// resized here.
    /// </summary>
    private Category[] adjustableSlotCategories;

    [Header("Audio")]
    public AudioClip EquipCannon;
    public AudioClip EquipHull;
    public AudioClip EquipSail;
    public AudioClip Merge;
    public AudioClip SelectInventory;
    public AudioClip SelectSlot;
    public AudioClip Switch;
    public AudioClip UnequipDeselectSlot;
    public AudioClip DeselectInventory;

    /// <summary>
    /// Set when loading drops an equipped item that lies past the slot count. This forces a refresh
    /// now and another reload on the next enable.
    /// </summary>
    private bool dataChanged;
    protected bool initialized;
    /// <summary>
    /// Set by Back so that OnDisable does not save a second time; cleared in OnEnable.
    /// </summary>
    private bool backHandled;
    /// <summary>
    /// Flat cache of the ship's equipped items, one entry per slot, grouped by type. Empty slots
    /// hold typed placeholders from NullableItemData. It is built by InitEquipment and rewritten by
    /// Back.
    /// </summary>
    protected ItemData[] _equipmentSaveData;

    /// <summary>
    /// A subclass returning false skips all loading in OnEnable and the automatic slot selection in
    /// InventorySelected.
    /// </summary>
    protected virtual bool InitOnEnable
    {
        get { return true; }
    }

    protected override void OnEnable()
    {
        if (!InitOnEnable)
        {
            base.OnEnable();
            return;
        }

        curShipData = Account.Instance.CurrentPlayerShipData;

        Debug.Log("====== Loading Equipment ======");
        Debug.Log("Cur Ship Data is: " + curShipData.name);
        Debug.Log("Data changed is: " + dataChanged);
        Debug.Log("Last count is: " + lastCount);
        Debug.Log("Owned Equipment Count is: " + Account.Instance.OwnedEquipment.Property.Count);
        Debug.Log("lastShip is: " + lastShip);

        // Reloads only on the first load, after a flagged change, when the owned-item count
        // differs, or on a switch to another ship. Otherwise the cached lists and panel totals are
        // kept.
        if (dataChanged || lastCount == -1 || Account.Instance.OwnedEquipment.Property.Count != lastCount || lastShip != curShipData.name)
        {
            Debug.Log("====== Start Loading Equipment ======");
            dataChanged = false;
            lastShip = curShipData.name;
            curSaveData = Account.Instance.CurrentShipSaveData;

            var ownedEquipment = Account.Instance.OwnedEquipment.Property;
            // data is ItemManager's inventory list; it is refilled from scratch with every owned
            // item, and equipped ones are removed further down.
            data.Clear();

            var shipInfo = curShipData.ShipMaxUpgrade;
            var count = shipInfo.Length;
            ShipUpgrade shipData;

            string equipment;
            var globalStats = Database.Instance.GlobalStats;

            // Indexes 0, 1 and 2 hold damage, health and speed, the order SetStats takes; upgrade
            // entry 4 is the slot count instead of a stat.
            int[] stats = new int[6];

            for (int i = 0; i < count; i++)
            {
                shipData = shipInfo[i];

                // Example: Min 0.5 gives round(3) = 3 slots, and Min 0 gives max(0, 1) = 1. Other
                // entries scale a tenth of the global stat value, so Min 0.8 with value 50 gives
                // round(0.8 × 5) = 4.
                if (i == 4)
                {
                    baseSlots = Mathf.Max(Mathf.RoundToInt(shipData.Min * 6f), 1);
                }
                else
                {
                    stats[i] = Mathf.RoundToInt(shipData.Min * (globalStats.ShipStats[i].Value / 10f));
                }
            }

            // Sets the absolute base totals on both panels. Equipped items are added as deltas
            // below, so this must come first.
            Stats.SetStats(stats[0], stats[1], stats[2]);
            ShipSelectStats.SetStats(stats[0], stats[1], stats[2]);

            count = ownedEquipment.Count;
            for (int i = 0; i < count; i++)
            {
                equipment = ownedEquipment[i];
                if (!string.IsNullOrEmpty(equipment))
                {
                    var item = new EquipmentData(ownedEquipment[i], true);
                    data.Add(item);
                }
            }

            // count is the raw owned list length, so only a truly empty list gets one starter item
            // of each type.
            if (count == 0)
            {
                data.Add(new EquipmentData(EquipmentData.Generate(0, 0, EquipmentType.Cannon), true));
                data.Add(new EquipmentData(EquipmentData.Generate(0, 0, EquipmentType.Sail), true));
                data.Add(new EquipmentData(EquipmentData.Generate(0, 0, EquipmentType.Hull), true));
            }

            // Built only when no cache exists yet; GetEquipment rebuilds it for a different save
            // object.
            if (_equipmentSaveData == null)
            {
                InitEquipment();
            }

            count = _equipmentSaveData.Length;
            EquipmentData item2;
            // prevType and prevIndex mark where the current run of one type began, so i -
            // prevIndex is the slot index within that type. This relies on the cache being grouped
            // by type.
            var prevType = EquipmentType.Cannon;
            var prevIndex = 0;
            for (int i = 0; i < count; i++)
            {
                item2 = (EquipmentData)_equipmentSaveData[i];
                if (item2.Type != prevType)
                {
                    prevType = item2.Type;
                    prevIndex = i;
                }

                if (item2 != null && !item2.IsEmpty)
                {
                    // Non-Hull items past the slot count become placeholders. Example: with
                    // baseSlots 2, a Cannon at i = 2 with prevIndex 0 gives 2 >= 2, so it is
                    // cleared and dataChanged is set.
                    if (item2.Type != EquipmentType.Hull && i - prevIndex >= baseSlots)
                    {
                        dataChanged = true;
                        _equipmentSaveData[i] = NullableItemData(new ItemData(), item2.Type);
                        continue;
                    }

                    // Matches by ID. The equipped copy takes the owned copy's experience and
                    // level, and the owned copy leaves the inventory so it is not listed twice.
                    // The item's stat is then added to both panels.
                    var res = data.Find(x => x.ID == item2.ID);
                    if (res != null)
                    {
                        var res2 = (EquipmentData)res;

                        item2.Experience = res2.Experience;
                        item2.Level = res2.Level;

                        data.Remove(res2);
                        AddDeltaToStats(null, item2);
                    }
                    else
                    {
                        // An equipped item with no owned match becomes an empty slot; unlike the
                        // slot-limit case, this does not set dataChanged.
                        Debug.LogError("Could not find equipped item in inventory: " + _equipmentSaveData[i].Type + " with level: " + _equipmentSaveData[i].Level);
                        _equipmentSaveData[i] = NullableItemData(new ItemData(), item2.Type);
                    }
                }
            }

            if (dataChanged || lastCount != -1) // lastCount != -1 exists because when you purchase a new item, ownedEquipment.count is 0 then 1
            {
                // Rebuilds the inventory view and returns to the first category. Slots are resized
                // here only once Start has run; before that, Start resizes them itself.
                UpdateInventory();
                CategoryIndexChanged(0);
                CategorySwitchMenu.SelectedIndex = 0;

                if (initialized)
                {
                    SetSlotAmounts();
                }
            }

            // Stores the count used by this load for the next comparison.
            lastCount = ownedEquipment.Count;
        }

        RegisterTutorial();
        backHandled = false;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // Saves when the screen is left without Back having run first.
        if (!backHandled)
        {
            Back();
            // Cleared because Back has just set it.
            backHandled = false;
        }
    }

    protected virtual void RegisterTutorial()
    {
        // Points the tutorial button at TutorialMenu; Back removes this override.
        ShowTutorialButton.CustomTutorialOverride(() =>
        {
            MenuManager.Instance.OpenMenu(TutorialMenu, true, true);
        }, true);
    }

    protected override void Start()
    {
        base.Start();
        // Looked up after base.Start; SetSlotAmounts would also fill the array lazily.
        if (adjustableSlotCategories == null)
        {
            SetAdjustableSlotCategories();
        }
        SetSlotAmounts();
        // From here on, OnEnable reloads resize the slots as well.
        initialized = true;

        // Opens the tutorial automatically only the first time; the PlayerPrefs flag stops it
        // afterwards.
        if (PlayerPrefs.GetInt("ShipyardTutorial", 0) == 0)
        {
            MenuManager.Instance.OpenMenu(TutorialMenu, true, true);
            PlayerPrefs.SetInt("ShipyardTutorial", 1);
        }
    }

    //called by menu
    public void Back()
    {
        // Clears the tutorial override and runs ItemManager's disable logic here rather than in
        // OnDisable.
        ShowTutorialButton.CustomTutorialOverride(null, false);

        base.OnDisable();

        // Walks categories in order and slots within each. k is the flat cache index, so the cache
        // and the saved Equipment array keep the type-grouped layout that InitEquipment reads
        // back.
        var count = Categories.Length;
        Category category;
        int i2;
        string stringData;
        var equippedStats = new List<string>();
        var combinedStats = new List<string>();
        ItemData itemData;
        var k = 0;
        for (int i = 0; i < count; i++)
        {
            category = Categories[i];

            i2 = category.Equipped.Length;
            for (int j = 0; j < i2; j++)
            {
                itemData = category.Equipped[j];
                // A filled slot goes to both lists. An empty slot saves an empty string so
                // positions stay aligned, and becomes a typed placeholder in the cache.
                if (itemData != null && !itemData.IsEmpty)
                {
                    stringData = itemData.Save();
                    equippedStats.Add(stringData);
                    combinedStats.Add(stringData);
                    _equipmentSaveData[k] = itemData;
                }
                else
                {
                    equippedStats.Add(string.Empty);
                    _equipmentSaveData[k] = NullableItemData(new ItemData(), category.Type);
                }

                k++;
            }

            // Inventory items go only into the combined list, so the account's owned list holds
            // equipped and unequipped items alike.
            i2 = category.Inventory.Count;
            for (int j = 0; j < i2; j++)
            {
                itemData = category.Inventory[j];
                if (itemData != null && !itemData.IsEmpty)
                {
                    combinedStats.Add(itemData.Save());
                }
            }

        }

        Debug.Log("Saving data to: " + curShipData.name);
        curSaveData.Equipment = equippedStats.ToArray();

        ShipStats.SaveStats(curShipData.name, curSaveData);
        // Replaces the whole owned list with the combined one before saving the account.
        Account.Instance.OwnedEquipment.Property = combinedStats;
        Account.Instance.Save();
        backHandled = true;
        MenuManager.Instance.CloseMenu("ShipYard_Upgrades");
    }

    private void SetAdjustableSlotCategories()
    {
        // Array.Find yields null for a type with no category.
        adjustableSlotCategories = new Category[]
        {
            Array.Find(Categories, x => x.Type == EquipmentType.Cannon),
            Array.Find(Categories, x => x.Type == EquipmentType.Sail)
        };
    }

    protected override ItemData[] GetEquippedItems(EquipmentType type)
    {
        // The result length is the category's slot amount. The cache's entries of that type fill
        // it in order, and any remaining positions stay null.
        var count = slotAmounts[type];
        if (_equipmentSaveData == null)
        {
            InitEquipment();
        }
        var retVal = new ItemData[count];
        var temp = Array.FindAll(_equipmentSaveData, x => x.Type == type);
        count = temp.Length;
        for (int i = 0; i < count; i++)
        {
            retVal[i] = temp[i];
        }

        return retVal;
    }

    protected virtual void InitEquipment()
    {
        // The saved list is flat and grouped by type in enum order, starting with Cannon; an empty
        // save becomes 14 empty entries.
        var unsortedListPar = curSaveData.Equipment;
        var sortedList = new List<ItemData>();
        var count = unsortedListPar.Length;
        if (count == 0)
        {
            unsortedListPar = new string[14];
            count = 14;
        }

        string stats;
        var curType = EquipmentType.Cannon;
        var curTypeCount = slotAmounts[curType];

        // num1 is where the current type's run starts and num2 is its slot count. Example: with 3
        // Cannon slots, i = 3 reaches 0 + 3, so num1 becomes 3, the type moves to the next enum
        // value, and num2 becomes that type's slot amount, or 0 if it has none.
        var num1 = 0;
        var num2 = curTypeCount;
        ItemData item;
        for (int i = 0; i < count; i++)
        {
            stats = unsortedListPar[i];
            if (i == num1 + num2)
            {
                num1 += curTypeCount;
                curType = curType + 1;
                slotAmounts.TryGetValue(curType, out num2);
            }

            // Empty entries become typed placeholders so each slot still carries its type.
            if (string.IsNullOrEmpty(stats))
            {
                item = NullableItemData(new ItemData(), curType);
            }
            else
            {
                item = new EquipmentData(stats, true);
            }

            sortedList.Add(item);
        }
        _equipmentSaveData = sortedList.ToArray();
    }

    public virtual ItemData[] GetEquipment(ShipStats saveData)
    {
        // Rebuilds when no cache exists, or when a different save object is passed while one is
        // already held. Otherwise the cached array itself is returned.
        if (_equipmentSaveData == null || (curSaveData != null && curSaveData != saveData))
        {
            curSaveData = saveData;
            InitEquipment();
        }

        return _equipmentSaveData;
    }

    private void SetSlotAmounts()
    {
        if (adjustableSlotCategories == null)
        {
            SetAdjustableSlotCategories();
        }

        var count = adjustableSlotCategories.Length;
        for (int i = 0; i < count; i++)
        {
            adjustableSlotCategories[i].Slots.SetSlotAmount(baseSlots);
        }
    }

    protected override void OnInventorySelected(ItemData item)
    {
        // A null selection clears the inventory choice and the preview.
        if (item != null)
        {
            curInventory = (EquipmentData)item;
        }
        else
        {
            curInventory = null;
            Stats.ResetPreview();
        }

        // Previews only when the selected slot and the inventory item share a type. Values are
        // inventory minus equipped, so a stronger item shows positive numbers.
        if (curEquipment != null && curInventory != null && curEquipment.Type == curInventory.Type)
        {
            var delta = GetDeltaStats(curEquipment, curInventory);
            Stats.SetPreview(delta[0], delta[1], delta[2]);
        }
        else
        {
            Stats.ResetPreview();
        }

        AudioManager.Instance.PlayOneShot(SelectInventory, 2f, SoundType.FX);
    }

    protected override void OnInventoryDeselected()
    {
        curInventory = null;
        Stats.ResetPreview();
        AudioManager.Instance.PlayOneShot(DeselectInventory, 1f, SoundType.FX);
    }

    protected override void OnEquipmentSelected(ItemData item)
    {
        // Turns an empty or bare slot item into a typed placeholder so curEquipment.Type can be
        // read below.
        curEquipment = (EquipmentData)NullableItemData(item);
        if (curInventory != null && curInventory.Type == curEquipment.Type)
        {
            var delta = GetDeltaStats(curEquipment, curInventory);
            Stats.SetPreview(delta[0], delta[1], delta[2]);
        }
        else
        {
            Stats.ResetPreview();
        }

        AudioManager.Instance.PlayOneShot(SelectSlot, 1f, SoundType.FX);
    }

    protected override void OnEquipmentDeselected()
    {
        curEquipment = null;
        Stats.ResetPreview();
        AudioManager.Instance.PlayOneShot(UnequipDeselectSlot, 1f, SoundType.FX);
    }

    protected override void OnCombineOpened()
    {
        // With one or both sides unselected, the inspector closes its preview and is handed the
        // current selections again.
        if (curEquipment == null || curInventory == null)
        {
            Inspector.ClosePreview();
            Inspector.SetEquipmentSelection(curEquipment);
            Inspector.SetInventorySelection(curInventory);
            return;
        }
    }

    protected override void OnCombine(ItemData source, ItemData target)
    {
        AudioManager.Instance.PlayOneShot(Merge, 1f, SoundType.FX);
        // Lowers lastCount so that, if the merge leaves one fewer owned item, the next OnEnable
        // sees matching counts and skips a full reload.
        lastCount--;
    }

    protected override void Equip()
    {
        base.Equip();
    }

    protected override void Unequip()
    {
        base.Unequip();
    }

    protected override void Combine()
    {
        if (curEquipment == null || curInventory == null || curEquipment.IsEmpty || curEquipment.Type != curInventory.Type)
        {
            return;
        }

        // Merging requires a non-empty equipped item, an inventory item of its type and a successful
        // hard-currency payment for the selected inventory item.
        if (PurchaseItem(curInventoryItem))
        {
            // The merge raises the equipped item in place, so its old stat leaves the panels before
            // and its new one joins them after.
            AddDeltaToStats(curEquipment, null);
            base.Combine();
            AddDeltaToStats(null, curEquipment);
        }
    }

    /// <summary>
    /// Charges the item's price in hard currency; the account's result decides whether the merge
    /// goes ahead.
    /// </summary>
    protected virtual bool PurchaseItem(ItemData item)
    {
        return Account.Instance.PurchaseItem(item.GetPrice(), CurrencyType.HardCurrency);
    }

    protected override void OnEquip(ItemData previous, ItemData current)
    {
        // Moves both panels by the change from the old item to the new one, then curEquipment
        // follows the new item.
        AddDeltaToStats(previous, current);
        curEquipment = (EquipmentData)current;

        // Replacing a filled slot plays the switch sound; filling an empty slot plays the sound
        // for the item's type.
        if (previous != null && !previous.IsEmpty)
        {
            AudioManager.Instance.PlayOneShot(Switch, 2f, SoundType.FX, 1f);
        }
        else
        {
            switch (current.Type)
            {
                case EquipmentType.Cannon:
                    AudioManager.Instance.PlayOneShot(EquipCannon, 1f, SoundType.FX, 1f);
                    break;
                case EquipmentType.Sail:
                    AudioManager.Instance.PlayOneShot(EquipSail, 2f, SoundType.FX, 1f);
                    break;
                case EquipmentType.Hull:
                    AudioManager.Instance.PlayOneShot(EquipHull, 1f, SoundType.FX, 1f);
                    break;
            }
        }

        Stats.ResetPreview();
    }

    protected override void OnUnequip(ItemData item)
    {
        // Removes the item's stat from both panels; curEquipment then follows whatever the base
        // left in the selected slot.
        AddDeltaToStats(item, null);
        curEquipment = (EquipmentData)curEquipmentItem;
        AudioManager.Instance.PlayOneShot(UnequipDeselectSlot, 1f, SoundType.FX);
    }

    protected override void InventorySelected(ItemData item)
    {
        base.InventorySelected(item);
        // When no slot is selected, picking an inventory item selects slot 0 of its category so a
        // comparison preview can show.
        if (InitOnEnable && curEquipmentIndex == -1 && curEquipmentItem == null)
        {
            EquipmentSelected(0, curInventoryCategory);
            curInventoryCategory.Slots.SelectSlot(0);
        }
    }

    protected override void OnInspectorReset()
    {
        base.OnInspectorReset();
        Stats.ResetPreview();
    }

    protected override void EquipmentDragStarted(int index, Category category, int categoryIndex = -1)
    {
        var curCategoryData = (EquipmentData)category.Equipped[index];
        base.EquipmentDragStarted(index, category, categoryIndex);
    }

    /// <summary>
    /// Example: a Cannon with Damage 10 replaced by one with 14 adds +4; with current null, the
    /// change is -10. With previous empty or null, the new Damage is added whole, and current must
    /// then not be null. modifier scales all three values.
    /// </summary>
    private void AddDeltaToStats(ItemData previous, ItemData current, int modifier = 1)
    {
        var newEquipment = (EquipmentData)current;
        var deltaStats = new int[6];

        var found = previous != null && !previous.IsEmpty;
        EquipmentData prevEquipment = null;
        if (found)
        {
            prevEquipment = (EquipmentData)previous;
            deltaStats = GetDeltaStats(prevEquipment, newEquipment);
        }
        else
        {
            switch (current.Type)
            {
                case EquipmentType.Cannon:
                    deltaStats[0] = newEquipment.Damage;
                    break;
                case EquipmentType.Sail:
                    deltaStats[2] = newEquipment.Speed;
                    break;
                case EquipmentType.Hull:
                    deltaStats[1] = newEquipment.Health;
                    break;
            }
        }

        Stats.SetStatsDelta(deltaStats[0] * modifier, deltaStats[1] * modifier, deltaStats[2] * modifier);
        ShipSelectStats.SetStatsDelta(deltaStats[0] * modifier, deltaStats[1] * modifier, deltaStats[2] * modifier);
    }

    private int[] GetDeltaStats(EquipmentData source, EquipmentData target)
    {
        // Only indexes 0, 1 and 2 (damage, health, speed) are set. With a null target the source's
        // stat is negated; otherwise the result is target minus source, chosen by the target's
        // type.
        var retVal = new int[6];

        var useSource = target == null;
        switch (useSource ? source.Type : target.Type)
        {
            case EquipmentType.Cannon:
                if (useSource)
                {
                    retVal[0] = source.Damage * -1;
                }
                else
                {
                    retVal[0] = target.Damage - source.Damage;
                }
                break;
            case EquipmentType.Sail:
                if (useSource)
                {
                    retVal[2] = source.Speed * -1;
                }
                else
                {
                    retVal[2] = target.Speed - source.Speed;
                }
                break;
            case EquipmentType.Hull:
                if (useSource)
                {
                    retVal[1] = source.Health * -1;
                }
                else
                {
                    retVal[1] = target.Health - source.Health;
                }
                break;
        }

        return retVal;
    }

    protected override void InventoryDragEnded()
    {
        base.InventoryDragEnded();
    }

    /// <summary>
    /// Allow for NULL item data that use the data type instead
    /// </summary>
    protected override ItemData NullableItemData(ItemData _item, EquipmentType type = EquipmentType.NotAnEquip)
    {
        // A real item passes through unchanged; null or a bare ItemData becomes an EquipmentData
        // with only its Type set.
        if (_item != null && !_item.IsBaseClass())
        {
            return _item;
        }

        // Without an explicit type, the placeholder takes the type of the currently selected
        // equipment category.
        return new EquipmentData
        {
            Type = type == EquipmentType.NotAnEquip ? curEquipmentCategory.Type : type
        };
    }
}
