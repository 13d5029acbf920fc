/*
 * Handles one social button per component, with the action chosen by socialType. A click either
 * opens a URL, opens a Social UI, signs in or out, or grants a one-time hard-currency reward, and
 * each click logs an analytics event. Whether the reward was already paid is stored in
 * SecurePlayerPrefs and read again on enable, which also hides the coin. SignIn and SignOut
 * buttons follow SocialManager.OnAuthenticated so only one of the pair shows.
 */
namespace WelbeVel.SocialPlatforms.UI
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using WelbeVel.UI;
	using WelbeVel.Analytics;

	[RequireComponent(typeof(UIButton))]
	[DisallowMultipleComponent]
	public class SocialButton : MonoBehaviour, IPointerClickHandler
	{
		public enum SocalType
		{
			Facebook,
			FacebookAuth,
			Instagram,
			Twitter,
			Website,
			RateMe,
			Achievements,
			LeaderBoard,
			SignIn,
			SignOut,
			Help
		}

		public SocalType socialType;
		public int Reward = 150;
		public int AuthReward = 2000;
		protected UIButton button;
		protected bool rewarded;
		public GameObject goldCoin;

		bool leftApp;

		protected void OnEnable()
		{
			// The stored key is the enum member's name, so renaming a member makes its reward
			// claimable again.
			rewarded = SecurePlayerPrefs.GetInt(socialType.ToString()) != 0;
			if (rewarded)
			{
				SetInactiveCoin();
			}
			
			if (socialType == SocalType.SignOut || socialType == SocalType.SignIn)
			{
				ToggleSignButton(Social.localUser.authenticated);
			}
		}
		protected void Awake()
		{
			button = GetComponent<UIButton>();
			if (socialType == SocalType.SignIn || socialType == SocalType.SignOut)
			{
				SocialManager.OnAuthenticated += ToggleSignButton;
			}
		}
		
		protected void OnDestroy()
		{
			if (socialType == SocalType.SignIn || socialType == SocalType.SignOut)
			{
				SocialManager.OnAuthenticated -= ToggleSignButton;
			}
		}

		protected void GiveReward(int customReward = 0)
		{
			// For example, FacebookAuth passes AuthReward and pays 2000 by default, while Facebook
			// passes nothing, so 0 falls back to Reward and pays 150. After that the flag blocks
			// any further payout.
			if (!rewarded)
			{
				Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(customReward == 0 ? Reward : customReward, transform.position);
				SecurePlayerPrefs.SetInt(socialType.ToString(), 1);
				rewarded = true;
				SetInactiveCoin();
			}
		}
		
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			switch (socialType)
			{
				case SocalType.FacebookAuth:
					GiveReward(AuthReward);
					break;
				case SocalType.Facebook:
					Application.OpenURL(Singleton<SocialManager>.Instance.FacebookURL);
					GiveReward();

					break;
				case SocalType.Instagram:
					Application.OpenURL(Singleton<SocialManager>.Instance.InstagramURL);
					GiveReward();
					break;
				case SocalType.Twitter:
					Application.OpenURL(Singleton<SocialManager>.Instance.TwitterURL);
					GiveReward();
					break;
				case SocalType.Website:
					Application.OpenURL(Singleton<SocialManager>.Instance.WebsiteURL);
					break;
				case SocalType.RateMe:
					Application.OpenURL(Singleton<SocialManager>.Instance.RateMeURL);
					break;
				case SocalType.Achievements:
					Social.ShowAchievementsUI();
					break;
				case SocalType.LeaderBoard:
					Social.ShowLeaderboardUI();
					break;

				case SocalType.SignIn:
					SocialManager.SignIn(false, (bool value) => LogIn(value));
					break;
				
				case SocalType.SignOut:
					SocialManager.SignOut();
					break;

				case SocalType.Help:
					Application.OpenURL("http://www.game-forum.example/forum/viewforum.php?f=3");
					break;
			}

			// Logged for every type, including those with no matching case.
			AnalyticsManager.CreateEvent("Social", socialType.ToString());
		}

		IEnumerator OpenFacebookPage()
		{
			// Tries the Facebook app link first. If no pause has set leftApp within one second,
			// the web page opens instead.
			Application.OpenURL(Singleton<SocialManager>.Instance.FacebookAppURL);
			yield return new WaitForSeconds(1);
			if (leftApp) leftApp = false;
			else Application.OpenURL(Singleton<SocialManager>.Instance.FacebookURL);
		}

		void LogIn(bool value)
		{			
			if (value)
			{
				// A true result reloads prefs and the current scene; otherwise the game restarts
				// from scene 0. Failed sign-ins do nothing.
				if (SecurePlayerPrefs.OnSocialLogin())
				{
					SecurePlayerPrefs.Load();

					Singleton<LoadInScenes>.Instance.LoadCurrentScene();
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(0);
				}
			}
		}

		/// <summary>
		/// SignOut shows while authenticated and SignIn shows while not. For example, state true
		/// gives SignOut true == true, so it is active, and SignIn true == false, so it is hidden.
		/// </summary>
		void ToggleSignButton(bool state) => gameObject.SetActive(state == (socialType == SocalType.SignOut));

		void SetInactiveCoin()
		{
			if (goldCoin != null)
			{
				goldCoin.SetActive(false);
			}
		}
		protected void OnApplicationPause()
		{
			// Read by OpenFacebookPage to tell whether the app link took the user away.
			leftApp = true;
		}
	}
}
