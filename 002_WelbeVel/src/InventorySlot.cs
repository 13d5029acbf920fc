using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of an inventory or reward list: the item's icon and amount.
/// </summary>
public partial class InventorySlot : MonoBehaviour
{
    public Image Icon;
    public Text AmountText;

    public virtual void Initialize(InventoryItem item, int index)
    {
        if (item == null)
        {
            if (Icon != null) Icon.sprite = null;
            if (AmountText != null) AmountText.text = string.Empty;
            return;
        }

        if (Icon != null)
        {
            Database.Item data = Database.Instance.GetItem(item.Type);
            Icon.sprite = data != null ? data.Icon : null;
        }

        if (AmountText != null)
            AmountText.text = Mathf.RoundToInt(item.Amount).ToString();
    }

    /// <summary>
    /// Shows a gold reward (an item of type None); null shows no gold.
    /// </summary>
    public virtual void SetGoldReward(InventoryItem goldReward)
    {
        Initialize(goldReward ?? new InventoryItem(ItemType.None, 0), 0);
    }
}
