/*
 * Fills a reward popup for a currency amount: icon, localized title, localized message and the
 * amount.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using WelbeVel;
using System;

public class ReceivedCurrencyMessage : MonoBehaviour
{
    public Text CurrencyText;
    public Text MessageText;
    public Text TitleText;
    public Image CurrencyImage;
    public CurrencyIcon[] CurrencyIcons;

    [Serializable]
    public class CurrencyIcon
    {
        public CurrencyType CurrencyType;
        public Sprite Sprite;
    }

    public void SetCurrency(CurrencyType currencyType, int amount)
    {
        // Array.Find returns null when no entry matches, and the sprite then stays unchanged.
        var c = Array.Find(CurrencyIcons, a => a.CurrencyType == currencyType);
        if (c != null)
        {
            CurrencyImage.sprite = c.Sprite;
        }

        // Currency types other than Money and IAPCurrency leave the title empty.
        string title = string.Empty;
        switch (currencyType)
        {
            case CurrencyType.Money:
                title = ScriptLocalization.Get("SpecialReward/Free Gold");
                break;
            case CurrencyType.IAPCurrency:
                title = ScriptLocalization.Get("SpecialReward/Free Gems");
                break;
        }

        // Every text field is optional; unassigned ones are skipped.
        if (TitleText != null)
        {
            TitleText.text = title;
        }

        if (MessageText != null)
        {
            MessageText.text = ScriptLocalization.Get("SpecialReward/You received");
        }

        if (CurrencyText != null)
        {
            CurrencyText.text = amount.ToString();

        }
    }

}
