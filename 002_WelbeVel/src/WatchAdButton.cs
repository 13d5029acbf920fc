/*
 * Turns its UIButton into a rewarded-video trigger. A click logs an analytics event and requests
 * the ad, passing AdFinished as the callback; AdFinished logs completion and raises OnAdFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Ads;
using WelbeVel.UI;
using WelbeVel.Analytics;
using UnityEngine.Events;

[RequireComponent(typeof(UIButton))]
public class WatchAdButton : MonoBehaviour
{
    public UnityEvent OnAdFinished;

    protected UIButton _button;

    protected void Awake()
    {
        _button = GetComponent<UIButton>();
        _button.onClick.AddListener(Onclick);
    }

    protected void Onclick()
    {
        AnalyticsManager.CreateEvent("VideoRewards", "Watch Resupply Shop in the shop");
        VideoAdHandler.ShowRewardVideo(AdFinished);
    }

    protected void AdFinished()
    {
        AnalyticsManager.CreateEvent("VideoRewards", "Complete Resupply Shop in the shop");
        if(OnAdFinished != null)
        {
            OnAdFinished.Invoke();
        }
    }
}
