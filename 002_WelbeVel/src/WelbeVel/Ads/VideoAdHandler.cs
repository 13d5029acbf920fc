/*
 * Wraps rewarded video ads from AAdsHandler in one-shot callbacks held in static fields.
 * ShowRewardVideo stores the completion and failure callbacks, subscribes to the handler's
 * completed and show-failed events, then asks it to show an ad. OnVideoCompleted or OnVideoFailed
 * later runs the stored callback, clears every callback, unsubscribes all three handlers and
 * starts another preload. WachtingAd stays true from the show request until either result arrives.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.LoadingScreen;
using WelbeVel.UI;
namespace WelbeVel.Ads{
public static class VideoAdHandler {
		private static Action callBack;
		private static Action failedCallback;
		private static Action startCallback;
		private static MessageMenu message;
		public static bool WachtingAd { get; set; }
		/// <summary>
		/// When no ad is ready, the player gets a loading message box, kept in the message field so
		/// a later completion can close it, and a preload starts. In that branch cb is never
		/// stored.
		/// </summary>
		public static void ShowRewardVideo(Action cb) {
			if (IsRewardedVideoAvailable())
				ShowRewardVideo(cb, null, null);
			else {
				message = MenuManager.Instance.MessageBox(
					ScriptLocalization.Get("SpecialReward/Load Reward"),
					ScriptLocalization.Get("SpecialReward/Video reward"),
					MessageType.Okay);
				AAdsHandler.Instance.PreloadRewardedVideoAd();
			}
		}
		/// <summary>
		/// Null arguments leave the callback stored by an earlier call in place.
		/// </summary>
		public static void ShowRewardVideo(Action onComplete, Action onFail = null, Action onStart = null) {
			if (onComplete != null)
				callBack = onComplete;
			if (onFail != null)
				failedCallback = onFail;
			AAdsHandler.Instance.OnRewardedVideoAdResultComplete += OnVideoCompleted;
			AAdsHandler.Instance.OnRewardedVideoAdShowFailed += OnVideoFailed;
			if (!AAdsHandler.Instance.IsRewardedVideoAvailable())
				AAdsHandler.Instance.PreloadRewardedVideoAd();
			AAdsHandler.Instance.ShowRewardedVideoAds();
			if (onStart != null) {
				// onStart is added to any start callback still pending. OnStartCallback fires the
				// combined delegate once and then clears it.
				startCallback += onStart;
				AAdsHandler.Instance.OnRewardedVideoAdShow += OnStartCallback;
			}
			WachtingAd = true;
		}
		private static void OnStartCallback(string value) {
			if (startCallback != null)
				startCallback();
			AAdsHandler.Instance.OnRewardedVideoAdShow -= OnStartCallback;
			startCallback = null;
		}
		private static void OnVideoCompleted(string name) {
			if (callBack != null)
				callBack();
			callBack = null;
			failedCallback = null;
			startCallback = null;
			AAdsHandler.Instance.OnRewardedVideoAdResultComplete -= OnVideoCompleted;
			AAdsHandler.Instance.OnRewardedVideoAdShowFailed -= OnVideoFailed;
			AAdsHandler.Instance.OnRewardedVideoAdShow -= OnStartCallback;
			// Any pending delayed preload is killed first, so only one 30-second timer exists at a
			// time. SetUpdate(true) runs the timer on unscaled time, so a zero timescale does not
			// stall it.
			_loadAdDelay?.Kill();
			_loadAdDelay = DOVirtual.DelayedCall(30,AAdsHandler.Instance.PreloadRewardedVideoAd).SetUpdate(true);
			LoadingScreen.LoadingScreen.Instance.SetAdCooldown();
			if (message != null) {
				MenuManager.Instance.CloseMenu(message.MenuId);
				message = null;
			}
			WachtingAd = false;
		}
		
		private static void OnVideoFailed(string name) {
			if (failedCallback != null)
				failedCallback();

			callBack = null;
			failedCallback = null;
			startCallback = null;

			// Localized text falls back to fixed English strings when the lookup returns null or
			// empty.
			var message = ScriptLocalization.Get("Messages/Video Ad Error");
			if (string.IsNullOrEmpty(message))
				message = "Failed to show a video ad";

			var title = ScriptLocalization.Get("Messages/Error Title");
			if (string.IsNullOrEmpty(title))
				title = "Error";

			AAdsHandler.Instance.OnRewardedVideoAdResultComplete -= OnVideoCompleted;
			AAdsHandler.Instance.OnRewardedVideoAdShowFailed -= OnVideoFailed;
			AAdsHandler.Instance.OnRewardedVideoAdShow -= OnStartCallback;
			AAdsHandler.Instance.PreloadRewardedVideoAd();
			MenuManager.Instance.MessageBox(message, title, MessageType.Okay);
			WachtingAd = false;
		}

		public static bool IsRewardedVideoAvailable() 
		{
			var output = false;
			if (AAdsHandler.Instance != null)
				output = AAdsHandler.Instance.IsRewardedVideoAvailable();
			return output;
		}
		
		/// <summary>
		/// Reports interstitial availability, not rewarded. It returns false when there is no
		/// handler instance.
		/// </summary>
		public static bool VideoAdavailable()
		{
			var available = true;
			if (AAdsHandler.Instance != null)
				available = AAdsHandler.Instance.IsInterstitialAvailable();
			else
				available = false;
			return available;
		}
		
		private static Tween _loadAdDelay;
	}
}
