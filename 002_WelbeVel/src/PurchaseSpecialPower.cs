/*
 * Shop button that asks the account to charge Price in the chosen currency. On success it adds
 * PowerUpAmount to the stored count for one special power and calls AccountChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Utility;

[RequireComponent(typeof(UIButton))]
public class PurchaseSpecialPower : MonoBehaviour
{
    public SpecialType SpecialType;
    public int Price;
    public Text PriceText;

    public int PowerUpAmount = 1;

    public CurrencyType currencyType = CurrencyType.SoftCurrency;

    protected UIButton UIButton;
    protected void Awake()
    {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);
        if (PriceText != null)
            PriceText.text = UtilityFunctions.ConvertToMoney(Price);
    }

    protected void OnClick()
    {
        // The button's world position goes along with the price. Nothing is granted when this call
        // returns false.
        if (Account.Instance.PurchaseItem(Price, currencyType, transform.position))
        {
            Account.Instance.SpecialPowerAmounts.Property[SpecialType] += PowerUpAmount;

            Account.Instance.AccountChanged();
        }
    }
}
