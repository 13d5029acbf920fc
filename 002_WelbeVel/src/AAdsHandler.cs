/*
 * Defines the shared base for an ad provider. Subclasses implement preloading, showing and
 * availability checks for rewarded, interstitial and banner ads, and they report outcomes through
 * the public string callbacks. SafelyCall invokes a callback only when it has a subscriber. Awake
 * keeps a single persistent instance and calls Init on it, before Start may preload a rewarded
 * video.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public abstract class AAdsHandler : MonoBehaviour
{
	public enum BannerPosition
	{
		Top,
		Bottom
	}

	[SerializeField]
	protected bool shouldPreloadRewardedVideo;

	/// <summary>
	/// Each callback gets a string argument chosen by the subclass, and any of them may have no
	/// subscriber.
	/// </summary>
	public Action<string> OnRewardedVideoAdAvailable;

	public Action<string> OnRewardedVideoAdShow;

	public Action<string> OnRewardedVideoAdHide;

	public Action<string> OnRewardedVideoAdShowFailed;

	public Action<string> OnRewardedVideoAdFetchFailed;

	public Action<string> OnRewardedVideoAdResultComplete;

	public Action<string> OnRewardedVideoAdResultIncomplete;

	public Action<string> OnInterstitialAdAvailable;

	public Action<string> OnInterstitialAdShow;

	public Action<string> OnInterstitialAdHide;

	public Action<string> OnInterstitialAdShowFailed;

	public Action<string> OnInterstitialAdFetchFailed;

	public Action<string> OnBannerAdLoaded;

	public Action<string> OnBannerAdError;

	public Action<string> OnBannerAdLeaveApplication;

	[SerializeField]
	protected BannerPosition bannerPosition;

	protected static AAdsHandler _instance;

	/// <summary>
	/// A one-second realtime wait is created once in Awake and reused by CallWithOneSecondDelay, so
	/// the wait ignores Time.timeScale.
	/// </summary>
	protected WaitForSecondsRealtime updateRate;

	public static AAdsHandler Instance => _instance;

	public abstract void PreloadRewardedVideoAd();

	public abstract void PreloadRewardedVideoAd(string tag);

	public abstract void ShowRewardedVideoAds();

	public abstract void ShowRewardedVideoAds(string tag);

	public abstract bool IsRewardedVideoAvailable();

	public abstract bool IsRewardedVideoAvailable(string tag);

	public abstract void PreloadInterstitialAd();

	public abstract void PreloadInterstitialAd(string tag);

	public abstract void ShowInterstitialAd();

	public abstract void ShowInterstitialAd(string tag);

	public abstract bool IsInterstitialAvailable();

	public abstract bool IsInterstitialAvailable(string tag);

	public abstract void ShowBannerAd(BannerPosition position, string tag = null);

	public abstract void HideBannerAd();

	public abstract void DestroyBannerAd();

	protected abstract void Init();

	protected virtual void Awake()
	{
		updateRate = new WaitForSecondsRealtime(1f);
		// The first handler to wake becomes the instance and survives scene loads, and any later
		// copy destroys its whole GameObject, so Init runs only on the kept instance.
		if (Instance == null)
		{
			_instance = this;
			Init();
			DontDestroyOnLoad(this);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected virtual void OnAdAudioStarted()
	{
		// Game audio is paused around ad playback only on iOS, and other platforms leave
		// AudioListener untouched.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			AudioListener.pause = true;
		}
	}

	protected virtual void OnAdAudioFinished()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			AudioListener.pause = false;
		}
	}

	protected virtual void Start()
	{
		if (shouldPreloadRewardedVideo)
		{
			PreloadRewardedVideoAd();
		}
	}

	protected void SafelyCall(Action<string> callback, string arg)
	{
		if (callback != null)
		{
			callback(arg);
		}
	}

	protected void CallWithDelay(Action callback)
	{
		// Runs the callback after one second of unscaled time, so it still fires while the game is
		// paused with timeScale 0.
		DOVirtual.DelayedCall(1f, delegate
		{
			callback();
		}, true).SetUpdate(isIndependentUpdate: true);
	}

	private IEnumerator CallWithOneSecondDelay(Action callback)
	{
		yield return updateRate;
		if (callback != null)
		{
			callback();
		}
	}
}
