/*
 * Sells hard currency for IAP currency held in the account, rather than through a store call.
 * Purchase asks Account's IAP currency to PurchaseItem the price, with its spend effect at
 * SubtractFxPosition, and on a true result calls the product's OnProductPurchase.
 * SetProduct(IAPProduct) subscribes OnPurchase to the product's OnPurchase event, and that handler
 * plays the hard currency gain effect at AddFxPosition; OnDestroy removes the subscription.
 * SetButtonInfo fills the price, the grouped amount, the localized title and the discount badge,
 * and does not call the base.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using BattleShip.IAP;

public class GoldPack : IAPButtonDefault
{
    public GameObject DiscountGameObject;
    public Text DiscountText;

    [Space]
    public Transform AddFxPosition;

    public Transform SubtractFxPosition;

    protected HardCurrencyProduct product;

    public ContentSizeFitter PriceTag;

    public override void SetProduct(IAPProduct product)
    {
        this.product = (HardCurrencyProduct)product;
        product.OnPurchase += OnPurchase;

        base.SetProduct(product);
    }

    public override void OnDestroy()
    {
        if(product != null)
        { product.OnPurchase -= OnPurchase; }

        base.OnDestroy();
    }

    public override void SetProduct(string id)
    {
        IAPProduct = IAPManager.Instance.GetProduct(id);

        product = (HardCurrencyProduct)IAPProduct;

        base.SetProduct(id);
    }

    public override void OnPointerClick(PointerEventData eventData)
    { Purchase(); }

    public void Purchase()
    {
        // IAPCurrencyPrice is the cost and product.ID names the purchase; the grant step runs only
        // when PurchaseItem returns true.
        if(Account.Instance.IapCurrencyProperty.PurchaseItem(product.IAPCurrencyPrice, SubtractFxPosition.position, product.ID, DirectGems) == true)
        { product.OnProductPurchase(); }
    }

    private void OnPurchase()
    {
        if (product != null && AddFxPosition != null)
        {
            Account.Instance.HardCurrencyProperty.PlayCurrencyFx(product.Amount, AddFxPosition.position);
        }
    }

    protected override void SetButtonInfo()
    {
        if (PriceText != null && product != null)
        {
            // The price is shown as a plain number of IAP currency.
            PriceText.text = product.IAPCurrencyPrice.ToString();
        }

        if (DescriptionText != null)
        {
            string text = product.Amount.ToString();
            // Groups digits in threes with spaces. For 1234567 the length is 7, giving floor(6/3)
            // = 2 separators. The first insert at 7 - 3 = 4 gives "1234 567", then the insert at 7
            // - 6 = 1 gives "1 234 567". Working from right to left keeps indices based on the
            // original length valid, because each insert lies left of the earlier ones.
            int amountOfSeperators = Mathf.FloorToInt((float)(text.Length - 1) / 3);

            int textLenght = text.Length;
            int removedSeperators = 0;
            for (int i = 0; i < amountOfSeperators; i++)
            {
                text = text.Insert(textLenght - (3 * removedSeperators + 3), " ");
                removedSeperators++;
            }

            DescriptionText.text = text;
        }
        // LocalizedTitle is used as a key for I2's ScriptLocalization.Get; an empty key leaves the
        // title untouched.
        if (TitleText != null && !String.IsNullOrEmpty(product.LocalizedTitle))
        {
            TitleText.text = ScriptLocalization.Get(product.LocalizedTitle);
        }

        if (DiscountGameObject != null)
        { DiscountGameObject.SetActive(!String.IsNullOrEmpty(product.DiscountUIText)); }

        if (DiscountText != null)
        { DiscountText.text = product.DiscountUIText; }

        if (PriceTag != null)
        { PriceTag.SetLayoutHorizontal(); }
    }

}
