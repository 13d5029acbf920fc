/*
 * Labels a list of special-power buttons with each power's stored count from the account. Labels
 * refresh on enable and on every account change while enabled. Counts above zero use NormalColor;
 * zero or a missing entry uses EmptyColor. Click listeners are attached once in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;


public class SpecialPowers : MonoBehaviour
{

    [Serializable]
    public class Power
    {
        public SpecialType Type;
        public WelbeVel.UI.UIButton Button;
        public Text Label;

        [HideInInspector]
        public int Amount;
    }

    public Color NormalColor = Color.white;
    public Color EmptyColor = Color.red;

    public List<Power> Specials = new List<Power>();

    void Start()
    {
        foreach (var special in Specials)
        {
            // The listener captures this copy, so each button passes its own entry's type.
            var temptype = special.Type;
            special.Button.onClick.AddListener(() => Onclick(temptype));
        }
    }

    protected void OnEnable()
    {
        Account.Instance.OnChanged += OnChanged;

        // Immediate refresh so labels match the account as soon as the panel appears.
        OnChanged();
    }

    protected void OnDisable()
    {
        Account.Instance.OnChanged -= OnChanged;
    }

    void Onclick(SpecialType type)
    {

    }

    void OnSpecialAmountReceived(SpecialType type, int amount)
    {
        var special = Specials.Find(x => x.Type == type);
        if (special != null)
        {
            special.Amount = amount;
            special.Label.text = amount.ToString();
            special.Label.color = amount == 0 ? Color.red : Color.white;
            Account.Instance.AccountChanged();
        }
    }

    void OnChanged()
    {
        foreach (var special in Specials)
        {
            // The key check lets a power with no stored entry fall back to "0" instead of reading
            // a missing value.
            if (Account.Instance.SpecialPowerAmounts.Property.ContainsKey(special.Type))
            {
                var amount = Account.Instance.SpecialPowerAmounts.Property[special.Type];
                special.Label.text = amount.ToString();
                // Example: a count of 3 shows "3" in NormalColor; a count of 0 shows "0" in
                // EmptyColor.
                special.Label.color = amount > 0 ? NormalColor : EmptyColor;
            }
            else
            {
                special.Label.text = "0";
                special.Label.color = EmptyColor;
            }
        }
    }
}
