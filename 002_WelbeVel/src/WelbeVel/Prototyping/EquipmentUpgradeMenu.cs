/*
 * Runs the equipment upgrade screen. Three item copies rotate through the previous, current and
 * next positions, and a preview copy of the current item absorbs upgrade cards picked from the
 * scroll. Cards stay in OwnedUpgradeCards while they are only previewed. OnUpgradeConfirm commits
 * the preview as the current item, removes the spent cards and writes a copy back to Account;
 * OnUpgradeCancel or switching slots discards the preview. Account items are only ever cloned, so
 * nothing reaches Account before confirmation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel.Prototyping;
using DG.Tweening.Core;
using System.Linq;

namespace WelbeVel.Prototyping
{
public class EquipmentUpgradeMenu : MonoBehaviour
{
    public EquipmentItemUI PreviousItemUI;
    public EquipmentItemUI PreviewItemUI;
    public EquipmentItemUI NextItemUI;

    public Button NextSlot;
    public Button PreviousSlot;

    /// <summary>
    /// Clones of the Account items; switching slots rotates these references without touching
    /// Account.
    /// </summary>
    private EquipmentItem PreviousItem;
    private EquipmentItem CurrentItem;
    private EquipmentItem NextItem;

    /// <summary>
    /// Working copy that PreviewUpgrade changes. It is replaced by a fresh clone of CurrentItem on
    /// a slot change or a cancel.
    /// </summary>
    public EquipmentItem PreviewItem;

    public Text LevelProgressText;
    public Image LevelProgressBar;

    private UpgradeCardScroll cardScroll;

    public List<UpgradeCard> OwnedUpgradeCards = new List<UpgradeCard>();
    /// <summary>
    /// Cards applied to the preview but not yet spent; they stay in OwnedUpgradeCards until
    /// confirmation.
    /// </summary>
    public List<UpgradeCard> UsedUpgradeCards = new List<UpgradeCard>();

    [ContextMenu("Add Cards")]
    public void AddArsenalOfCards()
    {
        // Replaces any existing cards with twenty cards of each value from 1 to 5, for every slot
        // value from Cannon to Sail.
        OwnedUpgradeCards = new List<UpgradeCard>();

        for (int i = (int)EquipmentSlot.Cannon; i <= (int)EquipmentSlot.Sail; i++)
        {
            for (int j = 1; j <= 5; j++)
            {
                for (int k = 0; k < 20; k++)
                {
                    var card = new UpgradeCard();
                    card.Slot = (EquipmentSlot)i;
                    card.Value = j;

                    OwnedUpgradeCards.Add(card);

                }
            }
        }
    }


    protected void Awake()
    {
        cardScroll = GetComponentInChildren<UpgradeCardScroll>();

        // The starting arrangement puts Cannon in the middle, with Sail before it and Hull after
        // it.
        PreviousItem = Account.Instance.Sail.GetClone();
        CurrentItem = Account.Instance.Cannon.GetClone();
        NextItem = Account.Instance.Hull.GetClone();
        PreviousItem.DoUpdate();
        CurrentItem.DoUpdate();
        NextItem.DoUpdate();

        NextSlot.onClick.AddListener(SetNextItem);
        PreviousSlot.onClick.AddListener(SetPreviousItem);

        AddArsenalOfCards();

        SetEquipmentItem(CurrentItem);
    }

    protected void SetEquipmentItem(EquipmentItem item)
    {
        // The preview is a clone, so previewing cards never alters CurrentItem.
        PreviewItem = item.GetClone();
        PreviewItemUI.SetEquipmentItem(PreviewItem);
        SetLevelProgress(PreviewItem, instant: true);
        FillScroll(PreviewItem.Slot);

        PreviousItemUI.SetEquipmentItem(PreviousItem);
        NextItemUI.SetEquipmentItem(NextItem);
    }

    protected void SetNextItem()
    {
        var temp = CurrentItem;
        // Rotates forward: the next item becomes current and the old current item moves to
        // previous. From the start this goes Cannon, then Hull, then Sail.
        CurrentItem = NextItem;
        NextItem = PreviousItem;
        PreviousItem = temp;

        // Clears any previewed cards before the new item is shown.
        OnUpgradeCancel();
        SetEquipmentItem(CurrentItem);
    }
    protected void SetPreviousItem()
    {
        var temp = CurrentItem;
        CurrentItem = PreviousItem;
        PreviousItem = NextItem;
        NextItem = temp;

        OnUpgradeCancel();
        SetEquipmentItem(CurrentItem);
    }

    public void PreviewUpgrade(UpgradeCard card)
    {
        // A card's Value is applied as that many single-level upgrades, which can cross tier and
        // rarity boundaries.
        PreviewItem.Upgrade(card.Value);
        UsedUpgradeCards.Add(card);

        // Animates the bar from its current fill; SetLevelProgress also runs DoUpdate on the
        // preview.
        SetLevelProgress(PreviewItem);
        PreviewItem.DoUpdate();
    }

    protected void OnUpgradeConfirm()
    {

        //Apply all cards and update UI in preview
        CurrentItem = PreviewItem.GetClone();

        //Remove used up cards from owned cards
        foreach (var card in UsedUpgradeCards)
        {
            // Removal is by reference, so only the exact card objects that were previewed are
            // taken out.
            OwnedUpgradeCards.Remove(card);
        }
        UsedUpgradeCards.Clear();

        //Refil the scrollview, now that some cards are gone
        FillScroll(PreviewItem.Slot);

        // Current and preview now hold equal values, so the bar is re-targeted to the committed
        // level.
        SetLevelProgress(CurrentItem);

        // A further clone goes to Account, so later previews never share an object with the saved
        // equipment. A None slot writes nothing.
        switch (CurrentItem.Slot)
        {
            case EquipmentSlot.None:
                break;
            case EquipmentSlot.Cannon:
                Account.Instance.Cannon = CurrentItem.GetClone();
                break;
            case EquipmentSlot.Hull:
                Account.Instance.Hull = CurrentItem.GetClone();
                break;
            case EquipmentSlot.Sail:
                Account.Instance.Sail = CurrentItem.GetClone();
                break;
            default:
                break;
        }
    }
    public void OnUpgradeCancel()
    {
        PreviewItem = CurrentItem.GetClone();
        PreviewItemUI.SetEquipmentItem(PreviewItem);

        UsedUpgradeCards.Clear();
        FillScroll(PreviewItem.Slot);
        // Resets the bar without animation to the committed item's level.
        SetLevelProgress(CurrentItem, instant: true);
    }

    protected void FillScroll(EquipmentSlot slot)
    {
        // Cards used in an unconfirmed preview still appear here, since they leave
        // OwnedUpgradeCards only on confirm.
        List<UpgradeCard> cardsForScroll = OwnedUpgradeCards.FindAll(x => x.Slot == slot);
        cardScroll.UpdateElements(cardsForScroll);

    }

    protected void SetLevelProgress(EquipmentItem item, bool instant = false)
    {
        item.DoUpdate();
        LevelProgressText.text = $"{item.PublicLevel}/{item.PublicMaxLevel}";
        // Fraction of the band reached, for example 10/20 gives 0.5. Both values are relative to
        // the current tier's band.
        float newFillAmount = item.PublicLevel / (float)item.PublicMaxLevel;

        if (instant)
        {
            LevelProgressBar.fillAmount = newFillAmount;
            PreviewItemUI.UpdateUI(instant);
        }
        else
        {
            LevelProgressBar.DOKill();
            // A lower target is treated as a wrap into a new band: the bar fills to the end, snaps
            // to zero, then fills to the new fraction.
            if (newFillAmount < LevelProgressBar.fillAmount)
            {
                // Speed-based tweens move one unit of fill per second and run on unscaled time;
                // the text and stars update only when the final tween completes.
                LevelProgressBar.DOFillAmount(1f, 1f).SetSpeedBased(true).SetUpdate(true).OnComplete(() =>
                {
                 LevelProgressBar.fillAmount = 0f;

                 LevelProgressBar.DOFillAmount(newFillAmount, 1f).SetSpeedBased(true).ChangeStartValue(0).SetUpdate(true).OnComplete(() =>
                 {
                     LevelProgressText.text = $"{item.PublicLevel}/{item.PublicMaxLevel}";
                     PreviewItemUI.UpdateUI(instant, false);
                 });
                });

            }
            else
            {
                LevelProgressBar.DOFillAmount(newFillAmount, 1f).SetSpeedBased(true).SetUpdate(true).OnComplete(() =>
                {
                    LevelProgressText.text = $"{item.PublicLevel}/{item.PublicMaxLevel}";
                    PreviewItemUI.UpdateUI(instant, true);
                });
            }
        }
    }
}
}
