/*
 * Shows the account's hard currency in a text field and refreshes it whenever Account raises
 * OnChanged, subscribing only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel;

public class CurrencyUI : MonoBehaviour
{
    public CurrencyType Currency;
    public Text CurrencyText;

    protected Tween _tween;
    protected bool _init;


    protected void OnEnable()
    {
        Account.Instance.OnChanged += OnChanged;
        OnChanged();
    }

    protected void OnDisable()
    {
        Account.Instance.OnChanged -= OnChanged;
    }

    protected void OnChanged()
    {
        if (CurrencyText != null)
        {
            // The first refresh only sets the text. Later refreshes kill any running tween, then
            // scale from 1.7 back to 1 over one second. _init is never reset, so re-enabling the
            // component also plays the pop.
            if (_init == true)
            {
                if (_tween != null)
                {
                    _tween.Kill();
                }

                CurrencyText.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
                _tween = CurrencyText.transform.DOScale(1f, 1f);
            }
            _init = true;
            CurrencyText.text = GetCurrency(Currency);
        }
    }

    protected string GetCurrency(CurrencyType currency)
    {
        return Account.Instance.HardCurrency.ToString();
    }
}
