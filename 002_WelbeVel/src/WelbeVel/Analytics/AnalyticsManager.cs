/*
 * Forwards gameplay, purchase and profile events from static calls to Unity Analytics, Firebase
 * Analytics and, when an instance exists, Google Analytics. The typed CreateEvent overload reads
 * the player's Account, fetched once and cached, to build Firebase parameters, and picks the
 * meaning of its params array by event type. The purchase branch calls the string CreateEvent
 * overload and uses PlayerPrefs to record a first-purchase flag.
 */
using UnityEngine;
using UnityEngine.Analytics;
using Firebase.Analytics;
using WelbeVel.IAP;
using UnityEngine.Purchasing;

namespace WelbeVel.Analytics
{
	public static class AnalyticsManager
	{
		/// <summary>
		/// Fetches Account.Instance on first use and caches it; while the cached value is null,
		/// each access asks Account.Instance again.
		/// </summary>
		private static Account account {
			get {
				if (acc == null) {
					acc = Account.Instance;
				}
				return acc;
			}
		}

		private static Account acc = null;

		private const string ParameterHardCurrency = "hard_currency";
		
		public static bool IsTutorial;

		public static void Transaction(string productID, decimal amount, string currency)
		{
			// Unity Analytics always gets the transaction; Google Analytics gets it only if its
			// instance exists, with an empty affiliation and zero tax and shipping.
			UnityEngine.Analytics.Analytics.Transaction(productID, amount, currency);

			if (GoogleAnalyticsV4.instance != null) {
				GoogleAnalyticsV4.instance.LogTransaction (productID, string.Empty, decimal.ToDouble (amount), 0d, 0d, currency);
			}
		}

		public static void SetGender(Gender gender)
		{
			UnityEngine.Analytics.Analytics.SetUserGender(gender);
		}

		public static void SetUserBirthYear(int birthYear)
		{
			UnityEngine.Analytics.Analytics.SetUserBirthYear(birthYear);
		}

		public static void CreateScreen (string Name) {
			// Sets the Firebase screen name with an empty screen class.
			FirebaseAnalytics.SetCurrentScreen (string.Empty, Name);
		}

		/// <summary>
		/// Google Analytics gets the category and name as action unless the IAP manager is in test
		/// mode; Firebase logs in both cases.
		/// </summary>
		public static void CreateEvent (string Category, string Name) {
			if (GoogleAnalyticsV4.instance != null && !IAPManager.Instance.TestMode) {
				GoogleAnalyticsV4.instance.LogEvent (Category, Name, string.Empty, 0L);
			}
				
			// An empty or null name logs the category with an empty parameter name and value;
			// otherwise the name becomes a parameter whose value is 1, so ("Shop", "Open") sends
			// event "Shop" with Open=1.
			if(string.IsNullOrEmpty(Name)) {
				FirebaseAnalytics.LogEvent (Category, string.Empty, string.Empty);
			}
			else {				
				FirebaseAnalytics.LogEvent (Category, new Parameter (Name, 1L));
			}
		}

		/// <summary>
		/// data is read by position and cast per event type, so a missing element or wrong type
		/// throws; some types log nothing.
		/// </summary>
		public static void CreateEvent(AnalyticsEventType type, params object[] data) {
			switch (type) {
			case AnalyticsEventType.None:
				break;
			case AnalyticsEventType.LevelUp:
				// Sends the account's level, current ship display name and both currency balances
				// as longs.
				FirebaseAnalytics.LogEvent(
					FirebaseAnalytics.EventLevelUp,
					new Parameter(FirebaseAnalytics.ParameterLevel, (long)account.Level),
					new Parameter(FirebaseAnalytics.ParameterCharacter, account.CurrentPlayerShipData.UIFriendlyName),
					new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, (long)account.HardCurrencyProperty.Property),
					new Parameter(ParameterHardCurrency, (long)account.IapCurrencyProperty.Property)
				);
				break;
			case AnalyticsEventType.EarnCurrency:
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,
					new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, (string)data[0]),
					new Parameter(FirebaseAnalytics.ParameterValue, (int)data[1])
				);
				break;
			case AnalyticsEventType.SpendCurrency:
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
					new Parameter(FirebaseAnalytics.ParameterItemName, (string)data[0]),
					new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, (string)data[1]),
					new Parameter(FirebaseAnalytics.ParameterValue, (int)data[2])
				);
				break;
			case AnalyticsEventType.RewardVideo:
				break;
			case AnalyticsEventType.TutorialBegin:
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
				break;
			case AnalyticsEventType.TutorialComplete:				
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
				break;
			case AnalyticsEventType.DailySpin:
				break;
			case AnalyticsEventType.NewGame:
				break;
			case AnalyticsEventType.ContinueGame:
				break;
			case AnalyticsEventType.PresentOffer:
				FirebaseAnalytics.LogEvent(
					FirebaseAnalytics.EventPresentOffer,
					new Parameter(FirebaseAnalytics.ParameterItemName, (string)data[0])
				);
				break;
			case AnalyticsEventType.TutorialSkip:
				FirebaseAnalytics.LogEvent("tutorial_skip");
				break;
			case AnalyticsEventType.RepairShip:
				// The event name comes from data[0]; the currency name is always "Gold" and
				// data[1] is the amount.
				FirebaseAnalytics.LogEvent((string)data[0],
					new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Gold"),
					new Parameter(FirebaseAnalytics.ParameterValue, (int)data[1])
				);
				break;
			case AnalyticsEventType.DailyLogin:
				FirebaseAnalytics.LogEvent((string)data[0],
					new Parameter(FirebaseAnalytics.ParameterValue, (int)data[1])
				);
				break;
			case AnalyticsEventType.TravellingMerchantPurchase:
				// Unlike the other branches, the value here is passed as a string from data[2].
				FirebaseAnalytics.LogEvent((string)data[0],
					new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, (string)data[1]),
					new Parameter(FirebaseAnalytics.ParameterValue, (string)data[2])
				);
				break;
			case AnalyticsEventType.Purchase:
				string productId = (string)data[0];
				FirebaseAnalytics.LogEvent("IAP", new Parameter(FirebaseAnalytics.ParameterTransactionId, productId));
				// The first-purchase event fires only when the stored value is -1, not when the
				// key is absent (default 0); setting it to 1 afterwards stops it repeating.
				if (PlayerPrefs.GetInt("FirstPurchase", 0) == -1) {
					CreateEvent ("FirstPurchase", "Bought: " + productId + " at level " + Account.Instance.Level);
					PlayerPrefs.SetInt ("FirstPurchase", 1);
				}				
				break;
			case AnalyticsEventType.Endless:
				FirebaseAnalytics.LogEvent((string)data[0],
					new Parameter(FirebaseAnalytics.ParameterValue, (int)data[1])
				);
				break;
			default:
				break;
			}
		}
	}
}
