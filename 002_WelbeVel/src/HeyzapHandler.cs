using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ad handler the game runs on (AdType.Hezap). No ad network is reached here: a preload
/// succeeds at once, an ad shows at once and, as a network reports after the player has watched,
/// reports that it finished on the next frame, and a banner is only
/// written to the log. Ads are kept per tag; a null tag is the default placement.
/// </summary>
public class HeyzapHandler : AAdsHandler
{
    private const string DefaultTag = "default";

    private readonly HashSet<string> loadedRewardedVideos = new HashSet<string>();
    private readonly HashSet<string> loadedInterstitials = new HashSet<string>();

    private bool bannerShown;

    private static string TagOrDefault(string tag)
    {
        return string.IsNullOrEmpty(tag) ? DefaultTag : tag;
    }

    protected override void Init()
    {
        PreloadInterstitialAd();
    }

    public override void PreloadRewardedVideoAd()
    {
        PreloadRewardedVideoAd(null);
    }

    public override void PreloadRewardedVideoAd(string tag)
    {
        tag = TagOrDefault(tag);
        loadedRewardedVideos.Add(tag);
        SafelyCall(OnRewardedVideoAdAvailable, tag);
    }

    public override void ShowRewardedVideoAds()
    {
        ShowRewardedVideoAds(null);
    }

    /// <summary>
    /// A video that was not preloaded fails to show. A shown video is used up and has played to
    /// its end by the next frame.
    /// </summary>
    public override void ShowRewardedVideoAds(string tag)
    {
        tag = TagOrDefault(tag);
        if (!loadedRewardedVideos.Remove(tag))
        {
            SafelyCall(OnRewardedVideoAdShowFailed, tag);
            return;
        }

        OnAdAudioStarted();
        SafelyCall(OnRewardedVideoAdShow, tag);
        StartCoroutine(FinishRewardedVideo(tag));
    }

    private System.Collections.IEnumerator FinishRewardedVideo(string tag)
    {
        yield return null;
        SafelyCall(OnRewardedVideoAdResultComplete, tag);
        OnAdAudioFinished();
        SafelyCall(OnRewardedVideoAdHide, tag);
    }

    public override bool IsRewardedVideoAvailable()
    {
        return IsRewardedVideoAvailable(null);
    }

    public override bool IsRewardedVideoAvailable(string tag)
    {
        return loadedRewardedVideos.Contains(TagOrDefault(tag));
    }

    public override void PreloadInterstitialAd()
    {
        PreloadInterstitialAd(null);
    }

    public override void PreloadInterstitialAd(string tag)
    {
        tag = TagOrDefault(tag);
        loadedInterstitials.Add(tag);
        SafelyCall(OnInterstitialAdAvailable, tag);
    }

    public override void ShowInterstitialAd()
    {
        ShowInterstitialAd(null);
    }

    /// <summary>
    /// A shown interstitial closes at once, and the next one is preloaded.
    /// </summary>
    public override void ShowInterstitialAd(string tag)
    {
        tag = TagOrDefault(tag);
        if (!loadedInterstitials.Remove(tag))
        {
            SafelyCall(OnInterstitialAdShowFailed, tag);
            return;
        }

        OnAdAudioStarted();
        SafelyCall(OnInterstitialAdShow, tag);
        OnAdAudioFinished();
        SafelyCall(OnInterstitialAdHide, tag);

        PreloadInterstitialAd(tag);
    }

    public override bool IsInterstitialAvailable()
    {
        return IsInterstitialAvailable(null);
    }

    public override bool IsInterstitialAvailable(string tag)
    {
        return loadedInterstitials.Contains(TagOrDefault(tag));
    }

    public override void ShowBannerAd(BannerPosition position, string tag = null)
    {
        bannerPosition = position;
        bannerShown = true;
        Debug.Log("Banner ad shown at the " + position);
        SafelyCall(OnBannerAdLoaded, TagOrDefault(tag));
    }

    public override void HideBannerAd()
    {
        if (bannerShown)
        {
            bannerShown = false;
            Debug.Log("Banner ad hidden");
        }
    }

    public override void DestroyBannerAd()
    {
        HideBannerAd();
    }
}
