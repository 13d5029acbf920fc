/*
 * Opens a rate-me message box on Start and stores the player's answer in PlayerPrefs. The box
 * appears only when NoRate is unset, the static _dontShow is false and AskToRate has reached 3.
 * Rate and Never set NoRate, so later Start calls skip the box. NotNow pushes AskToRate below zero
 * instead.
 */
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.Analytics;

public class RateScreen : MonoBehaviour {

    [MenuName]
    public string RateScreenName;

    protected static bool _dontShow = false;

    public GameObject RateButton;

    // Use this for initialization
    private void Start() 
    {
        RateButton.SetActive(false);

        // If already Not-Noted'd then don't bother checking
        if (PlayerPrefs.GetInt("NoRate", 0) == 0 && !_dontShow)
        {
            int count = PlayerPrefs.GetInt("AskToRate", 0);

            if (count >= 3)
            {
                MenuManager.Instance.MessageBox(RateScreenName, MessageType.RateMe, Rate, NotNow, Never);
            }
        }
    }

    private void ShowRateButton()
    {
        RateButton.SetActive(true);
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=" + vg_interstitial.GBundleId);
        AnalyticsManager.CreateEvent("Social", "Pressed_Rate");
        Never();
    }

    public void NotNow()
    {
        int count = PlayerPrefs.GetInt("NotNowCounter", 0);
        count++;
        PlayerPrefs.SetInt("NotNowCounter", count);
        // Each refusal moves the reset point further below zero: the first stores -3 and the
        // second -6, while Start shows the box only at 3 or more.
        PlayerPrefs.SetInt("AskToRate", count * -3);
        Close();
    }

    private void Never()
    {
        PlayerPrefs.SetInt("NoRate", 1);
        Close();
    }

    public void Close()
    {
        _dontShow = false;
        MenuManager.Instance.CloseMenu(RateScreenName);
    }
}
