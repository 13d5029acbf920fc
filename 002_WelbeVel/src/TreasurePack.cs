/*
 * Sells a treasure chest for IAP currency. SetProduct binds a TreasureChestProduct, and
 * SetButtonInfo, which does not call the base, fills the localized title, the price and the image.
 * Clicks do nothing here; the public Purchase spends the price through Account's IAP currency. On
 * success it grants the chest and logs an analytics event outside the editor and test mode.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;

public class TreasurePack : IAPButtonDefault
{
    protected TreasureChestProduct product;

    public override void SetProduct(IAPProduct product)
    {
        this.product = (TreasureChestProduct)product;

        base.SetProduct(product);
    }

    public override void SetProduct(string id)
    {
        IAPProduct = IAPManager.Instance.GetProduct(id);
        product = (TreasureChestProduct)IAPProduct;

        base.SetProduct(id);
    }

    public override void OnPointerClick(PointerEventData eventData)
    { }

    public void Purchase()
    {
        // The GameObject's name identifies the purchase, and this transform's position places the
        // spend effect.
        if (Account.Instance.IapCurrencyProperty.PurchaseItem(product.IAPCurrencyPrice, transform.position, name, DirectGems))
        {
            // On a successful spend with no product bound, only an error is logged and nothing is
            // granted.
            if (product != null)
            {
                product.OnProductPurchase();
            }
            else
            {
                Debug.LogError("TreasurePack product: " + ProductId + "is NULL");
            }

            if (!Application.isEditor && !IAPManager.Instance.TestMode)
            {
                // The event text is the IAP location, then ": Purchased ", then the GameObject's
                // name.
                AnalyticsManager.CreateEvent("TreasureChests", AnalyticsFacilitator.IAPLocation + ": Purchased " + name);
            }
        }
    }

    protected override void SetButtonInfo()
    {
        // Without a product, every field keeps its current content.
        if (product != null)
        {

            if (TitleText != null && !String.IsNullOrEmpty(product.LocalizedTitle))
            {
                TitleText.text = ScriptLocalization.Get(product.LocalizedTitle);
            }

            if (PriceText != null)
            {
                PriceText.text = product.IAPCurrencyPrice.ToString();
            }
            if (Image != null)
            {
                Image.sprite = product.Sprite;
            }
        }
    }
}
