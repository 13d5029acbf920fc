/*
 * Drives one resource slot in a hub UI: an amount label colored by whether the requirement is met,
 * a checkmark, an icon from the Database singleton, and a button and frame that only treasure
 * slots can enable. SetGoodsIcon sets IsTreasure, which decides the branch that later SetActive
 * calls take.
 */
using UnityEngine;
using UnityEngine.UI;

public class HubResourceItem : MonoBehaviour
{
    #region SerializeFields (Inspector)

    public GameObject Checkmark;
    public Text AmountText;
    public Image ItemIcon;
    public WelbeVel.UI.UIButton Button;

    public GameObject Frame;

    public bool IsTreasure;

    #endregion

    #region Public

    /// <summary>
    /// The checkmark shows the opposite of value. Non-treasure slots always end with the button
    /// disabled and the frame hidden; treasure slots turn both on only when value is true.
    /// </summary>
    public void SetActive(bool value)
    {
        if (Checkmark != null)
        {
            Checkmark.SetActive(!value);
        }

        if (!IsTreasure)
        {
            if (Button != null)
            {
                Button.Interactable = false;
            }

            if (Frame != null)
            {
                Frame.SetActive(false);
            }
        }
        else
        {
            if (Button != null)
            {
                Button.Interactable = value;
            }

            if (Frame != null)
            {
                Frame.SetActive(value);
            }
        }
    }

    public void SetAmount(int current, int total)
    {
        var currentS = current.ToString();
        // Example: current 3 and total 5 give "<color=red>3</color>/5"; a current of 5 or more is
        // wrapped in green instead.
        if (current < total)
        {
            currentS = "<color=red>" + currentS + "</color>";
        }
        else
        {
            if (current >= total)
            {
                currentS = "<color=green>" + currentS + "</color>";
            }
        }

        if (AmountText != null)
        {
            AmountText.text = currentS + "/" + total;
        }
    }

    /// <summary>
    /// Shows the requirement as fully met, without color markup, and turns the checkmark on.
    /// </summary>
    public void SetUpdating(int total)
    {
        if (AmountText != null)
        {
            AmountText.text = total + "/" + total;
        }

        Checkmark.SetActive(true);
    }

    public void SetGoodsIcon(ItemType itemType)
    {
        // Clearing IsTreasure affects only later SetActive calls; the button and frame are not
        // changed here.
        IsTreasure = false;

        if (WelbeVel.Singleton<Database>.Instance != null)
        {
            ItemIcon.sprite = WelbeVel.Singleton<Database>.Instance.GetItem(itemType).Icon;
        }
    }

    public void SetGoodsIcon(TreasureID treasureID, bool collected = false)
    {
        // IsTreasure is set before SetActive so that the treasure branch applies. A collected
        // treasure shows the reward sprite with the button and frame on; otherwise the hidden
        // sprite is shown. Without a Database, the icon is left as it was.
        IsTreasure = true;

        SetActive(collected);

        TreasureData td = null;

        if (WelbeVel.Singleton<Database>.Instance != null)
        {
            td = WelbeVel.Singleton<Database>.Instance.GetTreasureQuest(treasureID).TreasureData;
        }

        if (td != null)
        {
            if (collected)
            {
                ItemIcon.sprite = td.RewardSprite;
            }
            else
            {
                ItemIcon.sprite = td.HiddenSprite;
            }
        }
    }

    #endregion
}
