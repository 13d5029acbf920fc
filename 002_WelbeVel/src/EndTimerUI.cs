/*
 * Counts down to the DateTime target against ProtectedTime's UTC clock, redrawing every frame
 * behind a localized label. The three localized strings are cached on enable and again on each
 * language change, so Update only concatenates them. Because the target is subtracted from UTC
 * time, it is treated as UTC.
 */
using I2.Loc;
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.TimeTools;

public class EndTimerUI : MonoBehaviour
{
    public Text CounDownText;

    [TermsPopup]
    public string EndTimeLocalization = "Easter/EventEndsIn";
    [TermsPopup]
    public string DaysLocalization = "GemMine/Days";
    [TermsPopup]
    public string DayLocalization = "GemMine/Day";

    protected string _endTimeLocalized;
    protected string _daysLocalized;
    protected string _dayLocalized;

    public UDateTime DateTime;


    private void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += SetLocalizationText;
        SetLocalizationText();
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
    }

    protected virtual void SetLocalizationText()
    {
        _endTimeLocalized = ScriptLocalization.Get(EndTimeLocalization);
        _daysLocalized = ScriptLocalization.Get(DaysLocalization);
        _dayLocalized = ScriptLocalization.Get(DayLocalization);
    }

    protected virtual string DrawTime(TimeSpan time)
    {
       

        // For example, 3 days 5 hours shows "3" with the plural term. Any span from 1 day up to
        // just under 2, such as 1 day 23 hours, shows "1" with the singular term. Under a day it
        // shows hh:mm:ss, and a reached or past target shows 00:00:00.
        if (time.Days > 1)
        {
            return time.Days + " " + _daysLocalized;
        }

        if (time.Days > 0)
        {
            return time.Days + " " + _dayLocalized;
        }

        if (time.Ticks <= 0)
        {
            return "00:00:00";
        }
        else
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        }
    }



    private void Update()
    {
        TimeSpan timeRemaining = DateTime.dateTime.Subtract(ProtectedTime.GetUTCTime());

        if (CounDownText != null)
        {
            CounDownText.text = _endTimeLocalized + " " + DrawTime(timeRemaining);
        }
    }
}
