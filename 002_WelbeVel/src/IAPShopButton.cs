/*
 * Shows or hides a garage purchase button, and an optional linked ShipPack button, depending on
 * whether the ship selected in GarageMenu is released and still locked. When the selection
 * changes, OnItemChanged moves its stats subscription to the new ship, assigns that ship's IAP id
 * as the product on both buttons, then reevaluates visibility through OnShipStatsChanged. The
 * IAPOnly flag picks which ships this button serves: those unlockable only through IAP, or all the
 * others.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using WelbeVel.Garage;
using I2.Loc;
using WelbeVel;
using WelbeVel.IAP.SpecialOffers.UI;

public class IAPShopButton : IAPButtonSpecialOffer
{
    [Header("IAPShop")]
    public GarageMenu GarageMenu;
    public bool IAPOnly;

    /// <summary>
    /// Ship whose stats event is subscribed, kept so the handler can be removed when the selection
    /// changes or the object is destroyed.
    /// </summary>
    protected GaragePlayer _currentItem;
    public ShipPack IAPCurrencyButton;

    protected override void Awake()
    {
        base.Awake();
        GarageMenu.OnItemChanged += OnItemChanged;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        GarageMenu.OnItemChanged -= OnItemChanged;
        if (_currentItem != null)
            _currentItem.OnShipStatsChanged -= OnShipStatsChanged;

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnItemChanged();
    }

    public override void SetProduct(string id)
    {
        base.SetProduct(id);
        if (IAPCurrencyButton != null)
            IAPCurrencyButton.SetProduct(id);
    }

    public override void SetProduct(WelbeVel.IAP.Products.IAPProduct product)
    {
        base.SetProduct(product);
        if (IAPCurrencyButton != null)
            IAPCurrencyButton.SetProduct(product);
    }

    protected bool IsFullyUpgraded()
    {
        ShipStats stats = GarageMenu.CurrentItem.ShipSaveStats;

        foreach (UpgradeSlotInfo upgradeSlot in stats.Upgrades)
        {
            // Every upgrade slot must reach level 4 or higher; an empty Upgrades list counts as
            // fully upgraded.
            if (upgradeSlot.Level < 4)
                return false;
        }
        return true;
    }

    protected void OnShipStatsChanged()
    {
        PlayerShipData playerShipData = GarageMenu.CurrentItem.PlayerShipData;

        if ( !playerShipData.Released )
        {
            gameObject.SetActive(false);

            if( IAPCurrencyButton != null )
                IAPCurrencyButton.gameObject.SetActive(false);


            return;
        }


        bool unlocked = true;
        // A purchased product counts as unlocked even when the save data does not yet say so.
        if (IAPProduct != null)
            unlocked = IAPProduct.IsPurchased || GarageMenu.CurrentItem.ShipSaveStats.Unlocked;
        else
        {
            unlocked = GarageMenu.CurrentItem.ShipSaveStats.Unlocked;
        }
        // Visible only while locked and with a non-empty product id; for example, on a locked
        // IAPOnly ship an IAPOnly button shows while a regular button hides.
        if (IAPOnly)
            gameObject.SetActive(!unlocked && playerShipData.UnlockType == UnlockType.IAPOnly && ProductId != String.Empty);
        else
            gameObject.SetActive(!unlocked && playerShipData.UnlockType != UnlockType.IAPOnly && ProductId != String.Empty);

        // The linked button ignores UnlockType and depends only on lock state and product id.
        if (IAPCurrencyButton != null)
            IAPCurrencyButton.gameObject.SetActive(!unlocked && ProductId != string.Empty);
    }

    protected void OnItemChanged()
    {
        if (_currentItem != null)
            _currentItem.OnShipStatsChanged -= OnShipStatsChanged;
        // With no selection the old subscription is dropped, but _currentItem keeps its reference
        // and visibility stays as it was.
        if (GarageMenu.CurrentItem != null)
        {
            _currentItem = GarageMenu.CurrentItem;
            _currentItem.OnShipStatsChanged += OnShipStatsChanged;
            string prodId = _currentItem.PlayerShipData.IAPId;
            // The product must be set before OnShipStatsChanged so its purchase check uses the new
            // ship's product.
            SetProduct(prodId);
            OnShipStatsChanged();
        }
    }
}
