/*
 * Special-offer button that follows the ship selected in GarageMenu, loading that ship's IAP
 * product and showing a reward bonus label when its multiplier exceeds 1. It also formats the
 * offer timer with a localized prefix.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.IAP.SpecialOffers.UI;
using I2.Loc;

public class IAPSpecialButton : IAPButtonSpecialOffer
{
    public GarageMenu GarageMenu;
    public GameObject RewardModifierObject;
    public Text RewardModifier;

    protected override void OnEnable()
    {
        base.OnEnable();

        // The subscription lives only between enable and disable, and OnItemChanged runs once at
        // once to match the current selection.
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged += OnItemChanged;
            OnItemChanged();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (GarageMenu != null)
            GarageMenu.OnItemChanged -= OnItemChanged;
    }

    protected void OnItemChanged()
    {
        if (GarageMenu.CurrentItem != null)
        {
            SetProduct(GarageMenu.CurrentItem.PlayerShipData.IAPId);

            if (GarageMenu.CurrentItem.PlayerShipData.RewardMultiplier > 1)
            {
                RewardModifierObject.SetActive(true);
                // Turns the multiplier into a bonus percentage; a multiplier of 2 gives 100, shown
                // as "+100% REWARDS".
                float percentage = (GarageMenu.CurrentItem.PlayerShipData.RewardMultiplier - 1) * 100;
                RewardModifier.text = "+" + percentage + "% REWARDS";
            }
            else
            {
                RewardModifierObject.SetActive(false);
            }
        }
    }

    protected override void SetTimeText(string time)
    {
        if (TimerText != null)
            TimerText.text = "<size=14>" + ScriptLocalization.Get("IAP Screen/Special Offer Timer Text") + "</size><color=red> " + time + "</color>";
    }
}
