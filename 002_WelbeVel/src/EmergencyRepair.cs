/*
 * Offers a rewarded video to repair the ship; completing it fires the repair event, while
 * declining reports the player killed, and either path closes the EmergencyRepair menu.
 */
using UnityEngine;
using WelbeVel.Ads;
using WelbeVel.Analytics;

public class EmergencyRepair : MonoBehaviour {

	public void WatchAd()
    {
        AnalyticsManager.CreateEvent("VideoRewards", "Watch Endless Emergency Repair");
        // The repair is deferred to OnAdComplete, which is passed to the ad handler as the
        // completion callback.
        VideoAdHandler.ShowRewardVideo(OnAdComplete);
    }

    void OnAdComplete()
    {
        AnalyticsManager.CreateEvent("VideoRewards", "Complete Endless Emergency Repair");
        WelbeVel.Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
        EventManager.EmergencyRepairShip();
        WelbeVel.UI.MenuManager.Instance.CloseMenu("EmergencyRepair");
    }

    public void Close()
    {
        EventManager.PlayerKilled();
        WelbeVel.UI.MenuManager.Instance.CloseMenu("EmergencyRepair");
    }
}
