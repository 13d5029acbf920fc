/*
 * Sells a ship for IAP currency and keeps the button locked once the ship is owned. Both
 * SetProduct overloads lock the previous product's button and bind a ShipProduct. They then fill
 * the title, price, image and stats, and enable the button only if the ship is not owned; OnEnable
 * repeats that check. A click does nothing here. The public Purchase spends the price through
 * Account's IAP currency, grants the ship on success, refreshes the button state and sends an
 * analytics event outside the editor and test mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Equipment;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using BattleShip.IAP;

public class ShipPack : IAPButtonDefault
{
    public EquipmentStats Stats;
    public Transform GoldFxOffset;

    protected ShipProduct shipProduct;

    // Bought on this device, or unlocked in the save (which the cloud save brings to a new device).
    protected bool IsOwned { get { return IAPProduct.IsPurchased || ShipStats.LoadStats(shipProduct.ShipName).Unlocked; } }

    // The base shows the button buyable on enable unless bought on this device.
    protected override void OnEnable()
    {
        base.OnEnable();
        if (IAPProduct != null)
        { SetButtonState(!IsOwned); }
    }

    public override void SetProduct(string id)
    {
        // Locks the old product's button before switching. An empty id stops below: the button
        // stays locked, IAPProduct and shipProduct keep their old values, and ProductId becomes
        // empty.
        if (IAPProduct != null)
        { SetButtonState(false); }

        ProductId = id;

        if(id == string.Empty)
        { return; }

        IAPProduct = IAPManager.Instance.GetProduct(id);
        // IAPProduct must be a ShipProduct or null; any other type throws InvalidCastException.
        shipProduct = (ShipProduct)IAPProduct;

        if (IAPProduct != null)
        {
            SetButtonInfo();
            SetButtonState(IAPProduct != null && !IsOwned);
        }
    }

    public override void SetProduct(IAPProduct product)
    {
        if (IAPProduct != null)
        { SetButtonState(false);}

        ProductId = product.ID;
        IAPProduct = product;
        shipProduct = (ShipProduct)IAPProduct;

        if (IAPProduct != null)
        {
            SetButtonInfo();
            SetButtonState(IAPProduct != null && !IsOwned);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    { }

    public void Purchase()
    {
        // An owned ship returns here, so it is never charged again through this method.
        if(IAPProduct != null && IsOwned)
        { return; }

        // The effect position falls back to this button's own transform when GoldFxOffset is
        // unset.
        Transform fxPosition = GoldFxOffset != null ? GoldFxOffset : transform;

        // The ship name, not the product ID, identifies the item to PurchaseItem.
        if(Account.Instance.IapCurrencyProperty.PurchaseItem(shipProduct.IAPCurrencyAmount, fxPosition.position, shipProduct.ShipName, DirectGems) == true)
        {
            shipProduct.OnProductPurchase();
            // The state is recomputed after the grant, so the button locks as soon as IsOwned
            // turns true.
            SetButtonState(IAPProduct != null && !IsOwned);

            if (!Application.isEditor && !IAPManager.Instance.TestMode)
            {
                // The event text is the IAP location, then ": Purchased ", then the ship name.
                AnalyticsManager.CreateEvent("ShipPacks", AnalyticsFacilitator.IAPLocation + ": Purchased " + shipProduct.ShipName);
            }
        }
    }

    protected override void SetButtonInfo()
    {
        if (PriceText != null && shipProduct != null)
        {
            PriceText.text = shipProduct.IAPCurrencyAmount.ToString();
        }

        if(TitleText != null)
        {
            // The title is taken from Titel as stored, without localization, and the price shown
            // is IAPCurrencyAmount.
            TitleText.text = shipProduct.Titel;
        }

        if(Image != null)
        {
            Image.sprite = shipProduct.Sprite;
        }

        SetShipStats();
    }

    /// <summary>
    /// Fills the Stats panel from the ship's Database entry plus five null ItemData entries, and
    /// does nothing without ship data or a Stats panel. The method is virtual, so subclasses can
    /// replace it.
    /// </summary>
    protected virtual void SetShipStats()
    {
        var shipData = Database.Instance.GetShipData(shipProduct.ShipName);

        if (shipData == null || Stats == null)
        { return; }

        ItemData[] emptyArray = { null, null, null, null, null };

        Stats.SetStats(shipData, emptyArray);
    }
}
