/*
 * Loads a SocialInfo asset at Ini and uses it to build per-platform store links and to map IDs.
 * Sign-in through Social.localUser is gated by the "PromptGoogleLogin" PlayerPrefs flag. A failed
 * online attempt or a sign-out sets it to 0, which stops automatic prompts until a manual SignIn.
 * A successful authentication starts DownloadAvatarImage, which caches the result in AvatarImage
 * and hands it to every callback queued in OnAvatarImageLoaded. loadingAvatarImage keeps a second
 * request from starting a parallel download.
 */
namespace WelbeVel.SocialPlatforms
{
    using UnityEngine;
    using System.Collections;
    using UnityEngine.SocialPlatforms;
    using GooglePlayGames;
    using GooglePlayGames.BasicApi;
    using System;

    [DisallowMultipleComponent]
    public class SocialManager : Singleton<SocialManager>
    {
        /// <summary>
        /// LoadSocialInfo loads "WelbeVel/" + FileName, which resolves inside the Resources folder
        /// named by this path.
        /// </summary>
        public const string SavePath = "Assets/Resources/WelbeVel/";
        public const string FileName = "Social";

        /// <summary>
        /// Stays null until a download succeeds, and is reset to null when authentication fails or
        /// the user signs out.
        /// </summary>
        protected Texture2D AvatarImage = null;
        /// <summary>
        /// Multicast list of callbacks waiting for an avatar; the download coroutine invokes it
        /// once and then clears it.
        /// </summary>
        protected Action<Texture2D> OnAvatarImageLoaded = null;
        /// <summary>
        /// True while a request is in progress; a later GetAvatarImage call only subscribes and
        /// returns.
        /// </summary>
        protected bool loadingAvatarImage = false;
        public SocialInfo socialInfo { get; private set; }

        public static Action<bool> OnAuthenticated = null;
        public static Action OnLogOut;
        public static Action OnLogIn;

        /// <summary>
        /// Read live from Social.localUser on each access rather than cached.
        /// </summary>
        public static bool Authenticated { get { return Social.localUser.authenticated; } }

        public static string UserName
        {
            get
            {
                return Social.localUser.userName;
            }
        }

        public string WebsiteURL { get { return socialInfo.WebsiteURL; } }

        public string FacebookURL { get { return socialInfo.FacebookURL; } }

        public string FacebookAppURL { get { return socialInfo.FacebookAppURL; } }

        public string TwitterURL { get { return socialInfo.TwitterURL; } }

        public string InstagramURL { get { return socialInfo.InstagramURL; } }

        public string RateMeURL
        {
            get
            {
                SocialLinkID moreGames = socialInfo.GetRateMe(Application.platform);
                // A platform with no entry in the asset yields an empty string instead of a
                // partial URL.
                if (moreGames == null) return string.Empty;

                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return "https://play.google.com/store/apps/details?id=" + moreGames.GameID;

                    case RuntimePlatform.IPhonePlayer:
                        return "itms://itunes.apple.com/us/developer/" + moreGames.PublisherID + "/id" + moreGames.GameID;

                    default:
                        return moreGames.GameID;
                }
            }
        }

        public string MoreGamesURL
        {
            get
            {
                SocialLinkID rateMe = socialInfo.GetMoreGames(Application.platform);
                if (rateMe == null) return string.Empty;

                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        // The Android link is a Play Store search by publisher, so only
                        // PublisherID is used.
                        return "market://search?q=pub:" + rateMe.PublisherID;

                    case RuntimePlatform.IPhonePlayer:
                        return "itms://itunes.apple.com/us/developer/" + rateMe.PublisherID + "/id" + rateMe.GameID;

                    default:
                        return rateMe.GameID;
                }
            }
        }

        protected override void Ini()
        {
            socialInfo = LoadSocialInfo();
        }

        /// <summary>
        /// Falls back to an empty instance when the resource "WelbeVel/Social" is missing, so
        /// socialInfo is not null after Ini.
        /// </summary>
        public static SocialInfo LoadSocialInfo()
        {
            // The explicit cast throws if an asset exists at that path but is not a SocialInfo.
            return (SocialInfo)Resources.Load("WelbeVel/" + FileName) ?? ScriptableObject.CreateInstance<SocialInfo>();
        }

        public virtual string GetID(string globalID)
        {
            // Returns an empty string when this is called before Ini has loaded socialInfo.
            if (socialInfo == null) return string.Empty;

            return socialInfo.GetID(globalID, Application.platform);
        }

        public virtual string GetGlobalID(string id)
        {
            if (socialInfo == null) return string.Empty;

            return socialInfo.GetGlobalID(id, Application.platform);
        }

        public static void SignIn(bool automatic = false, Action<bool> callback = null)
        {
            // Defaults to 1, so the first automatic sign-in on a fresh install does prompt.
            bool prompt = PlayerPrefs.GetInt("PromptGoogleLogin", 1) == 1;

            if (automatic)
            {
                // With prompting off, an automatic call skips Authenticate and reports the current
                // state synchronously.
                if (!prompt)
                {
                    if (callback != null)
                        callback(Social.localUser.authenticated);
                    return;
                }
            }
            else
            {
                // A manual sign-in re-enables prompting, so later automatic calls try again.
                if (!prompt) PlayerPrefs.SetInt("PromptGoogleLogin", 1);
            }

            //sign in
            Social.localUser.Authenticate((bool Succeeded) =>
            {
                // Runs before the caller's callback, so the avatar download has started or the
                // cache has been cleared by the time the callback sees the result.
                SocialManager.Instance.InitializeAuthenticated(Succeeded);

                if (callback != null) callback(Succeeded);

                if (Succeeded)
                {
                    if (OnAuthenticated != null) OnAuthenticated(Succeeded);
                }

                Debug.Log("Authenticated succesful: " + Succeeded);

                //sometimes signing in will return false when there is no internet
                if (!Succeeded)
                {
                    // A failure while the network is reachable is treated as the user declining,
                    // so automatic prompts stop. A failure while offline leaves the flag unchanged
                    // so the next automatic attempt retries.
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        PlayerPrefs.SetInt("PromptGoogleLogin", 0);
                    }
                }
            });
        }

        public static void SignOut(Action<bool> callback = null)
        {
            //sign out
            PlayGamesPlatform.Instance.SignOut();
            // Clears the cached avatar and notifies OnAuthenticated with false before the caller's
            // callback and OnLogOut run.
            SocialManager.Instance.InitializeAuthenticated(false);

            if (callback != null) callback(Social.localUser.authenticated);

            if (OnLogOut != null) OnLogOut();

            PlayerPrefs.SetInt("PromptGoogleLogin", 0);
        }

        public void InitializeAuthenticated(bool succeeded)
        {
            if (succeeded)
            {
                // The coroutine is started by name, so the method must keep exactly that name on
                // this component.
                SocialManager.Instance.StartCoroutine("DownloadAvatarImage");
            }
            else
            {
                AvatarImage = null;
                // Pending callbacks receive null here, but the list is not cleared on this path.
                if (OnAvatarImageLoaded != null) OnAvatarImageLoaded(null);
            }
            if (OnAuthenticated != null) OnAuthenticated(succeeded);
        }

        public static void GetAvatarImage(Action<Texture2D> loaded, bool refresh = false)
        {
            // The callback is subscribed after the cache check and is removed once a download
            // result has been delivered.
            if (SocialManager.Instance.AvatarImage != null && !refresh)
            {
                loaded(SocialManager.Instance.AvatarImage);
                return;
            }
            SocialManager.Instance.OnAvatarImageLoaded += loaded;
            // A download already running delivers its result to the callback that was just added.
            if (SocialManager.Instance.loadingAvatarImage) return;

            SocialManager.Instance.loadingAvatarImage = true;

            // A download needs both a non-empty image URL and an authenticated user.
            if (!string.IsNullOrEmpty(PlayGamesPlatform.Instance.GetUserImageUrl()) && Social.localUser.authenticated)
            {
                SocialManager.Instance.StartCoroutine("DownloadAvatarImage");
            }
            else
            {
                if (loaded != null)
                {
                    // A refresh request gets null; otherwise the callback gets the last cached
                    // image, which may itself be null.
                    if (refresh) { loaded(null); }
                    else
                    {
                        //Its (probably) GooglePlay not Logged in. just return the last image. it's better than nothing.
                        loaded(SocialManager.Instance.AvatarImage);
                    }
                }
                // No coroutine will clear this state on this path, so the callback is unsubscribed
                // and the flag is reset here.
                SocialManager.Instance.OnAvatarImageLoaded -= loaded;
                SocialManager.Instance.loadingAvatarImage = false;
            }


        }

        private IEnumerator DownloadAvatarImage()
        {
            var www = new WWW(PlayGamesPlatform.Instance.GetUserImageUrl());

            //WHILE WE ARE WAITING FOR THE WEBSITE, DO THE YIELD
            while (!www.isDone)
            {
                yield return null;
            }

            // A null error counts as success, and only then is the texture cached.
            if (www.error == null)
            {
                AvatarImage = www.texture;
                if (OnAvatarImageLoaded != null) OnAvatarImageLoaded(AvatarImage);
            }
            else
            {
                if (OnAvatarImageLoaded != null) OnAvatarImageLoaded(null);
            }

            // All waiting callbacks are dropped and the flag is reset, so the next request starts
            // a fresh download.
            OnAvatarImageLoaded = null;
            SocialManager.Instance.loadingAvatarImage = false;
        }
    }
}
