/*
 * A slot that shows a green, equal or red marker comparing an offered item with the one it holds.
 * It dims and marks itself incompatible while a preview is on.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Equipment;

public class EquipmentSlot : ItemSlot
{
    public GameObject GreenArrow;
    public GameObject RedArrow;
    public GameObject Equal;

    CanvasGroup canvasGroup;

    protected override void Awake()
    {
        base.Awake();

        canvasGroup = GetComponent<CanvasGroup>();
    }

    public override void UpdateItem(ItemData item)
    {
        base.UpdateItem(item);
    }

    public override void SetComparison(bool state, ItemData item)
    {
        if (!state)
        {
            GreenArrow.SetActive(false);
            Equal.SetActive(false);
            RedArrow.SetActive(false);
            return;
        }

        // diff is the held value minus the offered value, and an empty slot keeps -1, so it shows
        // as an improvement. Example: held 8 and offered 12 give -4, which shows the green arrow.
        var diff = -1;
        if (CurItem != null)
        {
            var newItem = (EquipmentData)item;
            var curItem = (EquipmentData)CurItem;
            diff = curItem.GetValue() - newItem.GetValue();
        }

        GreenArrow.SetActive(diff < 0);
        Equal.SetActive(diff == 0);
        RedArrow.SetActive(diff > 0);
    }

    public override void TogglePreview(bool state, bool active)
    {
        base.TogglePreview(state, active);
        // While a preview is on, the slot is flagged incompatible and drawn at half opacity;
        // active decides whether it is shown at all.
        isCompatible = !state;
        gameObject.SetActive(active);
        canvasGroup.alpha = state ? 0.5f : 1f;
    }
}
