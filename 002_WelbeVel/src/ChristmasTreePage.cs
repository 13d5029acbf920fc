/*
 * Runs a timed free-gift page. The gift becomes claimable once the newGiftRate wait (days, hours,
 * minutes) has passed since the last claim, measured with ProtectedTime in UTC and saved through
 * SecurePlayerPrefs under keys built from SaveID. Awake turns the rate into seconds, loads the
 * last claim time and the ad counter, and then a one-second coroutine rechecks availability,
 * refreshing the countdown text and switching the available and unavailable groups. Claiming
 * grants the ChestReward, stamps a new claim time and raises OnClaimChristmasReward. A rewarded
 * video, capped at maxAdsPerDay within a rolling one-day window, moves the last claim time back an
 * hour to shorten the wait.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Ads;
using WelbeVel.Quests;
using WelbeVel.TimeTools;
using WelbeVel.UI;

public class ChristmasTreePage : MonoBehaviour
{
    /// <summary>
    /// Daily cap on rewarded videos; once adCount reaches it, the skip button is made
    /// non-interactable.
    /// </summary>
    [SerializeField] private int maxAdsPerDay = 20;
    /// <summary>
    /// x is days, y hours and z minutes; for example (0,4,30) becomes 16200 seconds in Awake.
    /// </summary>
    [Header("New Gift Rate (DD:HH:MM)")]
    [SerializeField]
    private Vector3 newGiftRate;
    [SerializeField]
    private Text CountdownTimerText;
    [SerializeField]
    private UIButton ClaimGiftButton;
    [SerializeField]
    private UIButton AdSkipTimerButton;
    [SerializeField]
    protected GameObject GiftAvailableGroup;
    [SerializeField]
    protected GameObject GiftNotAvailableGroup;
    [SerializeField]
    private ChestReward GiftReward;
    public static System.Action OnClaimChristmasReward;

    protected DateTime lastGiftTime;
    /// <summary>
    /// Base key for saved values; the ad window uses SaveID+"AdDate" and SaveID+"AdCount", so a
    /// subclass overriding it gets separate storage.
    /// </summary>
    protected virtual string SaveID { get { return "ChristmasTreeLastResupplyTime"; } }
    /// <summary>
    /// Wait between gifts in seconds, computed once in Awake.
    /// </summary>
    double newGiftSeconds;

    /// <summary>
    /// Start of the current ad window; it resets 24 hours after it began, not at midnight.
    /// </summary>
    private DateTime lastAdLimitDate;
    private int adCount;

    /// <summary>
    /// Holds the latest coroutine instance so OnDisable stops the one actually running.
    /// </summary>
    IEnumerator updateResupply;
    WaitForSecondsRealtime updateRate;

    protected virtual void Awake()
    {
        // A realtime wait keeps ticking while Time.timeScale is zero; the instance is reused on
        // every tick.
        updateRate = new WaitForSecondsRealtime(1);
        // Clearing listeners first leaves exactly one handler bound to each button.
        ClaimGiftButton.onClick.RemoveAllListeners();
        ClaimGiftButton.onClick.AddListener(OnClaimGiftButton);
        if (AdSkipTimerButton != null)
        {
            AdSkipTimerButton.onClick.RemoveAllListeners();
            AdSkipTimerButton.onClick.AddListener(OnAdSkipTimerButton);
        }

        // Example: (1,2,3) gives 86400 + 7200 + 180 = 93780 seconds.
        newGiftSeconds = 0;
        newGiftSeconds += newGiftRate.x * 60 * 60 * 24;
        newGiftSeconds += newGiftRate.y * 60 * 60;
        newGiftSeconds += newGiftRate.z * 60;

        // Must run after newGiftSeconds is set, because CheckFreeGiftAvailable compares against
        // it.
        lastGiftTime = LoadLastResupplyTime();
        SetGiftAvailable(CheckFreeGiftAvailable());

        //Load Ad Limit
        LoadLastAdLimit();
    }

    private void OnEnable()
    {
        // Each run waits a second, refreshes, then starts a fresh copy of itself, storing it so
        // OnDisable can stop it.
        StartCoroutine(updateResupply = UpdateResupply());

        // Checked again on each enable, since the page can be shown a day or more after Awake.
        if ((ProtectedTime.GetUTCTime() - lastAdLimitDate).TotalDays >= 1) //This Checks if we are in a different day, or more
        {
            SetNewAdLimitDay();
        }
    }

    private void OnDisable()
    {
        if (updateResupply != null)
            StopCoroutine(updateResupply);
    }

    IEnumerator UpdateResupply()
    {
        yield return updateRate;

        SetGiftAvailable(CheckFreeGiftAvailable());

        StartCoroutine(updateResupply = UpdateResupply());
    }

    protected virtual void SetGiftAvailable(bool giftAvailable)
    {
        GiftAvailableGroup.SetActive(giftAvailable);
        GiftNotAvailableGroup.SetActive(!giftAvailable);
    }

    public bool CheckFreeGiftAvailable()
    {
        var now = ProtectedTime.GetUTCTime();
        var checkTimeSpan = now.Subtract(lastGiftTime);
        // Remaining time is rate minus elapsed; with a 3600 s rate and 3000 s elapsed it is 600 s,
        // shown as 00:10:00.
        var timeLeft = TimeSpan.FromSeconds(newGiftSeconds - checkTimeSpan.TotalSeconds);
        if (timeLeft.TotalSeconds <= 0)
        {
            CountdownTimerText.text = string.Empty;
        }
        else
        {
            CountdownTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        }

        // Besides returning availability, the call rewrites the countdown text, so every caller
        // refreshes the display too.
        return checkTimeSpan.TotalSeconds >= newGiftSeconds;
    }

    protected virtual void SaveNewGiftTime()
    {
        lastGiftTime = ProtectedTime.GetUTCTime();
        // Saved as the DateTime.ToBinary long written as a string; LoadLastResupplyTime reverses
        // this with Convert.ToInt64 and FromBinary.
        SecurePlayerPrefs.SetString(SaveID, lastGiftTime.ToBinary().ToString());
    }

    protected virtual void SaveRemainingTime(DateTime time)
    {
        SecurePlayerPrefs.SetString(SaveID, lastGiftTime.ToBinary().ToString());
    }

    protected DateTime LoadLastResupplyTime()
    {
        DateTime tempDate;
        string data = SecurePlayerPrefs.GetString(SaveID, "NoTime");

        if (data == "NoTime")
        {
            // With nothing saved, a time a year back makes the first gift claimable at once for
            // any rate under a year.
            tempDate = ProtectedTime.GetUTCTime().AddYears(-1);
            SaveRemainingTime(tempDate);
            return tempDate;
        }

        // Convert.ToInt64 throws FormatException if the stored string is not numeric.
        var result = Convert.ToInt64(data);
        tempDate = DateTime.FromBinary(result);
        return tempDate;
    }

    protected void LoadLastAdLimit()
    {
        string data = SecurePlayerPrefs.GetString(SaveID + "AdDate", "NoDate");

        if (data == "NoDate")
        {
            SetNewAdLimitDay();
            return;
        }

        var result = Convert.ToInt64(data);
        DateTime tempDate = DateTime.FromBinary(result);

        // A saved window older than a day is replaced by a new one with the count reset to zero.
        if ((ProtectedTime.GetUTCTime() - tempDate).TotalDays >= 1) //This Checks if we are in a different day, or more
        {
            SetNewAdLimitDay();
            return;
        }

        lastAdLimitDate = tempDate;

        // The count is read only when the saved window is still current.
        adCount = SecurePlayerPrefs.GetInt(SaveID + "AdCount", 0);
        if (AdSkipTimerButton != null)
            AdSkipTimerButton.Interactable = adCount < maxAdsPerDay;
    }

    protected void SetNewAdLimitDay()
    {
        lastAdLimitDate = ProtectedTime.GetUTCTime();
        adCount = 0;

        // Both values are persisted at once, so a restart keeps the new window and zero count.
        SecurePlayerPrefs.SetString(SaveID + "AdDate", lastAdLimitDate.ToBinary().ToString());
        SecurePlayerPrefs.SetInt(SaveID + "AdCount", 0);
        if (AdSkipTimerButton != null)
            AdSkipTimerButton.Interactable = adCount < maxAdsPerDay;
    }

    protected void SaveAdLimitCount()
    {
        SecurePlayerPrefs.SetString(SaveID + "AdDate", lastAdLimitDate.ToBinary().ToString());
        SecurePlayerPrefs.SetInt(SaveID + "AdCount", adCount);
    }

    void OnClaimGiftButton()
    {
        GiftReward.ClaimReward(ClaimGiftButton.transform.position, null);
        SaveNewGiftTime();
        // Elapsed time is now zero, so the gift shows unavailable with the full wait, unless the
        // rate is zero.
        SetGiftAvailable(CheckFreeGiftAvailable());

        OnClaimChristmasReward?.Invoke();
    }

    void OnAdSkipTimerButton()
    {
        // The ad is counted and saved when the video is requested, before its callback runs.
        if (adCount < maxAdsPerDay)
        {
            VideoAdHandler.ShowRewardVideo(AdSkipTimerButtonCallback);

            adCount++;
            SaveAdLimitCount();
        }

        AdSkipTimerButton.Interactable = adCount < maxAdsPerDay;
    }

	void AdSkipTimerButtonCallback()
    {
        // Moving the claim time back adds an hour of elapsed time; 90 minutes left becomes 30.
        lastGiftTime = lastGiftTime.Subtract(TimeSpan.FromHours(1));
        SaveRemainingTime(lastGiftTime);
        SetGiftAvailable(CheckFreeGiftAvailable());
    }
}
