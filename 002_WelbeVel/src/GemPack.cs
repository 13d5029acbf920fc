/*
 * Shows a real-money currency offer and starts its store purchase. SetProduct binds an
 * IAPCurrencyProduct and subscribes OnPurchase to that product's OnPurchase event. It first
 * unsubscribes from any product bound before, and OnDestroy unsubscribes again. The handler plays
 * the currency gain effect at CurrencyFxPosition. A click asks IAPManager to buy the product by
 * its ID, and SetProductInfo fills the price from the store metadata.
 */
using System;
using BattleShip.IAP;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers.UI;

public class GemPack : IAPButtonSpecialOffer
{
    [Space]
    public Transform    CurrencyFxPosition;

    protected IAPCurrencyProduct product;

    public ContentSizeFitter PriceTag;

    protected override void OnEnable()
    {
        base.OnEnable();

        // This runs on every enable, so the discount badge follows the product's current
        // DiscountUIText; before any product is bound it does nothing.
        if (DiscountGameObject != null && product != null)
        { DiscountGameObject.SetActive(!String.IsNullOrEmpty(product.DiscountUIText)); }
    }

    public override void SetProduct(IAPProduct product)
    {
        // Unsubscribing first keeps one handler per button, so a button rebound to another product
        // stops reacting to the old product's purchases.
        if(this.product)
        { this.product.OnPurchase -= OnPurchase; }

        // The cast throws InvalidCastException for any product that is not an IAPCurrencyProduct.
        this.product = (IAPCurrencyProduct)product;
        this.product.OnPurchase += OnPurchase;

        base.SetProduct(product);
    }

    public override void SetProduct(string id)
    {
        if(product)
        { product.OnPurchase -= OnPurchase; }

        IAPProduct = IAPManager.Instance.GetProduct(id);
        product = (IAPCurrencyProduct)IAPProduct;
        product.OnPurchase += OnPurchase;
        base.SetProduct(id);
    }

    public override void OnPointerClick(PointerEventData eventData)
    { Purchase(); }

    public void Purchase()
    { IAPManager.Instance.BuyProduct(IAPProduct.ID); }

    /// <summary>
    /// The price comes from the store's localized price string, with its currency format, rather
    /// than from a value held by the product.
    /// </summary>
    public override void SetProductInfo(ProductMetadata metadata)
    {
        if (PriceText != null)
        { PriceText.text = metadata.localizedPriceString; }
    }

    protected override void SetButtonInfo()
    {
        if (product != null)
        {
            if(DescriptionText != null)
            {
                // An Amount of 500 shows as "x500", with no digit grouping.
                DescriptionText.text = "x"+product.Amount.ToString();
            }
            if(TitleText != null && !String.IsNullOrEmpty(product.LocalizedTitle))
            {
                TitleText.text = ScriptLocalization.Get(product.LocalizedTitle);
            }

            if (DiscountGameObject != null)
            { DiscountGameObject.SetActive(!String.IsNullOrEmpty(product.DiscountUIText));}

            if (DiscountText != null)
            { DiscountText.text = product.DiscountUIText; }

            // This runs after the texts change, so the fitter resizes the price tag to the new
            // content.
            if(PriceTag != null)
            { PriceTag.SetLayoutHorizontal();}
        }

        // The base runs last, after the fields above are filled.
        base.SetButtonInfo();
    }

    private void OnPurchase()
    {
        if (product != null && CurrencyFxPosition != null)
        { Account.Instance.IapCurrencyProperty.PlayCurrencyFx(product.Amount, CurrencyFxPosition.position); }
    }

    /// <summary>
    /// Removing the subscription means the product's event no longer calls into a destroyed button.
    /// </summary>
    public override void OnDestroy()
    {
        if(product)
        { product.OnPurchase -= OnPurchase; }

        base.OnDestroy();
    }
}
