/*
 * Shows stats for the ship selected in a garage menu, and its button opens an upgrade menu only
 * when that ship is unlocked. While enabled it listens to the menu's item-changed event and to the
 * selected ship's stats-changed event. _garagePlayer holds the ship whose event it is subscribed
 * to, so that handler can be removed when the selection changes or the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.UI;

public class ShipStatsUI : ShipStatsBaseUI
{
    [Header("Ship Stats UI")]
    public GarageMenu GarageMenu;

    public UIButton Button;

    [Space]
    [MenuName]
    public string UpgradeMenu;

    protected GaragePlayer _garagePlayer;

    protected override void Awake()
    {
        base.Awake();

        if (this.Button != null)
        {
            this.Button.onClick.AddListener(OnClick);
        }
    }

    protected void OnClick()
    {
        if(this.GarageMenu == null || this.GarageMenu.CurrentItem == null)
        {
            return;
        }

        var stats = this.GarageMenu.CurrentItem.ShipSaveStats;

        // A null save record counts as locked, so no menu opens.
        if(stats != null && stats.Unlocked == true)
        {
            MenuManager.Instance.OpenMenu(this.UpgradeMenu);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if(this.GarageMenu != null)
        {
            this.GarageMenu.OnItemChanged += this.OnItemChanged;

            // Called once right away so the display and the stats subscription match the current
            // selection without waiting for the next change event.
            OnItemChanged();
        }

        OnAccountChanged();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if(this.GarageMenu != null)
        {
            this.GarageMenu.OnItemChanged -= this.OnItemChanged;
        }

        if(this._garagePlayer != null)
        {
            this._garagePlayer.OnShipStatsChanged -= UpdateSlider;
            this._garagePlayer = null;
        }
    }

    /// <summary>
    /// Redraws for the current selection only; the stats subscription is left as it is.
    /// </summary>
    protected override void OnAccountChanged()
    {
        this.UpdateSlider(this.GarageMenu.CurrentItem);
    }

    protected virtual void UpdateSlider()
    {
        this.UpdateSlider(this.GarageMenu.CurrentItem);
    }

    public void OnItemChanged()
    {
        if (this.GarageMenu.CurrentItem == null)
        {
            return;
        }

        this.UpdateSlider(this.GarageMenu.CurrentItem);

        // Resubscribes only when the selection differs from the tracked ship, so reselecting the
        // same ship does not add a second handler; the ship is stored afterwards so OnDisable can
        // remove exactly this handler.
        if (this._garagePlayer != this.GarageMenu.CurrentItem)
        {
            if(this._garagePlayer != null)
            {
                this._garagePlayer.OnShipStatsChanged -= UpdateSlider;
            }

            this.GarageMenu.CurrentItem.OnShipStatsChanged += UpdateSlider;
        }

        this._garagePlayer = this.GarageMenu.CurrentItem;
    }
}
