using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class WarehouseTierUI : MonoBehaviour
{
    public Text TierText;
    public int TierNumber;
    
    [Space(10)]
    [Header("Order first to last!")]
    public InventorySlot[] InventorySlots;
    
    /// <summary>
    /// Subscribes in Awake so the label follows later language switches even while inactive;
    /// OnDestroy must unsubscribe or the static event keeps this destroyed object.
    /// </summary>
    public void Awake()
    {
        EventManager.OnLanguageChanged += OnLanguageChanged;
        OnLanguageChanged();
    }
    
    public void OnDestroy()
    {
        EventManager.OnLanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged()
    {
        // The label is set in Awake and on every language change, e.g. "Tier 2" when TierNumber is
        // 2.
        TierText.text = ScriptLocalization.Get("General/Tier") + " " + TierNumber;
    }
}
