/*
 * Shows one purchasable equipment item in a shop. UpdateItem stores the item as EquipmentData and
 * fills the title, tier, price, stat rows and the bought or unbought card from it. The text is
 * redrawn on every language change while the slot is enabled. Buy makes no purchase itself: it
 * hands this slot to OnPurchaseClickedCallback, and the owner can later call SetPurchased to swap
 * the cards.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Equipment;
using WelbeVel.Tools;

public class ShopEquipmentSlot : EquipmentSlot
{
    public System.Action<ShopEquipmentSlot> OnPurchaseClickedCallback;
    public int Index;
    public GameObject CardObject;
    public GameObject CardPurchasedObject;
    public RectTransform PurchaseButtonPos;

    public Text TitleText;
    public Text TierText;
    public Text PriceText;

    EquipmentStats equipmentStats;
    EquipmentData equipmentData;

    public EquipmentData EquipmentData { get => equipmentData; }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the callback drops the reference to its subscriber when the slot is destroyed.
        OnPurchaseClickedCallback = null;
    }
    protected override void Awake()
    {
        base.Awake();
        equipmentStats = GetComponent<EquipmentStats>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.OnLanguageChanged += UpdateItemStats;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.OnLanguageChanged -= UpdateItemStats;
    }

    public void Buy()
    {
        if (OnPurchaseClickedCallback != null)
        {
            OnPurchaseClickedCallback(this);
        }
    }
    public override void UpdateItem( ItemData item)
    {
        base.UpdateItem(item);
        equipmentData = item as EquipmentData;
        UpdateItemStats();
    }

    void UpdateItemStats()
    {
        // The type name forms the localization key, so Cannon becomes "Equipment/Cannon".
        TitleText.text = StringTools.ToSentenceCase(ScriptLocalization.Get("Equipment/" + equipmentData.Type.ToString()));
        TierText.text = StringTools.ToSentenceCase(ScriptLocalization.Get("General/Tier")) + " " + equipmentData.Tier;
        PriceText.text = equipmentData.GetPurchasePrice().ToString();
        equipmentStats.SetStats(equipmentData.Damage, equipmentData.Health, equipmentData.Speed);

        SetPurchased();
    }
    public void SetPurchased()
    {
        // Exactly one of the two cards is active at a time.
        CardObject.SetActive(!equipmentData.Purchased);
        CardPurchasedObject.SetActive(equipmentData.Purchased);
    }
}
