/*
 * Grants currency when a rewarded video ad finishes. A click logs an analytics event and starts
 * the video, passing AddMoneyFreeMoney as the completion callback. The reward is added only inside
 * that callback. It then opens a message menu showing the amount. GetCurrency computes the amount
 * both for the label shown in Awake and for the reward, so hard currency grows with the account
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Ads;
using WelbeVel.Analytics;
using WelbeVel.UI;

[RequireComponent( typeof( UIButton ) )]
public class FreeMoneyButton : MonoBehaviour {
    public CurrencyType currencyType;
    public Text AmountText;

    protected UIButton _button;

    [MenuName]
    public string MessageMenu;

    private Transform _transform;

    public int Amount = 25;

    /// <summary>
    /// The label is set only for hard currency and only once, so it shows the amount for the level
    /// at Awake time.
    /// </summary>
    protected void Awake() {
        _button = GetComponent<UIButton>();
        _button.onClick.AddListener( Onclick );
        _transform = transform;

        if( currencyType == CurrencyType.HardCurrency && AmountText != null ) {
            AmountText.text = GetCurrency().ToString();
        }
    }

    protected void Onclick() {
        AnalyticsManager.CreateEvent( "VideoRewards", "Watch Free Gold in " + AnalyticsFacilitator.IAPLocation );
        // No currency is added here; the callback runs only if the ad helper invokes it after the
        // video.
        VideoAdHandler.ShowRewardVideo( AddMoneyFreeMoney );
    }

    protected void AddMoneyFreeMoney() {
        int amount = GetCurrency();
        switch( currencyType ) {
            case CurrencyType.HardCurrency:
                // The button's world position is passed along with the amount.
                Account.Instance.HardCurrencyProperty.AddCurrency( amount, _transform.position );
                break;

            case CurrencyType.IAPCurrency:
                Account.Instance.IapCurrencyProperty.AddCurrency( amount, _transform.position );
                break;
        }

        AnalyticsManager.CreateEvent( "VideoRewards", "Complete Free Gold in " + AnalyticsFacilitator.IAPLocation );

        MenuInfo info = MenuManager.Instance.OpenMenu( MessageMenu, true, true );
        if( info != null && info.MenuRect ) {
            ReceivedCurrencyMessage receivedCurrencyMessage = info.MenuRect.GetComponent<ReceivedCurrencyMessage>();
            receivedCurrencyMessage.SetCurrency( currencyType, amount );
        }
    }

    private int GetCurrency() {
        switch( currencyType ) {
            case CurrencyType.HardCurrency:
                // Hard currency adds 5 per level, truncated: with Amount 25 at level 4 the reward
                // is 25 + 20 = 45.
                return Amount + ( ( int ) ( 5f * Account.Instance.Level ) );
            case CurrencyType.SoftCurrency:
            case CurrencyType.IAPCurrency:
                return Amount;
            default:
                return Amount;
        }
    }
}
