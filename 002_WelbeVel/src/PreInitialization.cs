/*
 * Gates the load of build scene 1 on two conditions: external storage write permission and a
 * loaded cloud database. Either condition may arrive first, and the second one starts the load. In
 * parallel, Start initializes Play Games, signs in and waits for the interstitial identifier;
 * whichever of those two finishes last calls SecurePlayerPrefs.Load. Permission results are not
 * handled where they arrive but are queued and run from Update. A denied permission shows a panel
 * that can open the app's system settings, and regaining focus afterwards rechecks the permission.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Firebase.Analytics;
using Firebase;

using System;
using System.Collections;
using WelbeVel.Notifications;
using WelbeVel.RemoteConfig;
using WelbeVel.Cloud;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class PreInitialization : MonoBehaviour
{
	public enum State
	{
		ShowLogo,
		LoadScene,
		StartScene,
	}

	public string NextScene;

    public const int DEFAULT_SCENE_INDEX = 1;
    public GameObject PermissionRequest;
    public GameObject PermissionDenied;
    public GameObject SettingsButton;
    public GameObject EnableButton;

	public float logoTime;
	public Slider slider;

	private float loadCounter;

    private bool permissionDenied;
    private bool permissionsHandled;
    private bool cloudDataLoaded;

    private AsyncOperation @async;

	public bool InitializeSocialPlatforms;
    public UnityEvent onAuthenticate;

    private AndroidPermissionCallback RequestPermissionCallback;

    /// <summary>
    /// Shared with Update under a lock. Each entry runs once, in the order it was added.
    /// </summary>
    readonly Queue<Action> executionQueue = new Queue<Action>();
    private bool subscribed;
    private bool loginPrompted = true;
    private bool adIDLoaded;
    private bool loginCompleted;
    private bool settingsOpened;

    private void Awake()
    {
        // Either shows the request panel or, if the permission is already granted, marks it
        // handled right away, before Start subscribes to cloud data.
        HandlePermissions();

        Application.targetFrameRate = 30;
        SecurePlayerPrefs.Init();

        // The grant and deny callbacks only enqueue work, so HasPermission runs inside this
        // component's Update rather than in the callback.
        RequestPermissionCallback = new AndroidPermissionCallback(value =>
        {
            Enqueue(() =>
            {
                HasPermission(true);
            });
   
        }, value =>
        {
            Enqueue(() =>
            {
                HasPermission(false);
            });
        });
    }


    private void Enqueue(IEnumerator action)
    {
        lock (executionQueue)
        {
            executionQueue.Enqueue(() =>
            {
                // StartCoroutine runs a coroutine up to its first yield immediately, so a wrapped
                // action executes during the Update that dequeues it.
                StartCoroutine(action);
            });
        }
    }

    private void Enqueue(Action action)
    {
        Enqueue(ActionWrapper(action));
    }
    IEnumerator ActionWrapper(Action a)
    {
        a.Invoke();
        yield return null;
    }

    void Update()
    {
        lock (executionQueue)
        {
            // The whole queue is drained each frame while holding the lock that Enqueue uses.
            while (executionQueue.Count > 0)
            {
                executionQueue.Dequeue().Invoke();
            }
        }
    }

    private void Start()
    {
        Time.timeScale = 1;

        CloudDatabase.OnDataLoaded += OnCloudDataLoaded;
        if (string.IsNullOrEmpty(vg_interstitial.UniqueIdentifier))
        {
            // Remembers the subscription so OnAdIdLoaded knows to unsubscribe.
            subscribed = true;
            vg_interstitial.OnUniqueIdentifierSet += OnAdIdLoaded;
            Debug.Log("Waiting for interstitial ID");
        }
        else
        {
            Debug.Log("Has interstitial ID");
            OnAdIdLoaded();
        }


        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();

		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		GooglePlayGames.PlayGamesPlatform.Activate();


        loginPrompted = PlayerPrefs.GetInt("PromptGoogleLogin", 1) == 1;

        // The result arrives in OnSignIn, which pairs with OnAdIdLoaded to decide when prefs are
        // loaded.
        WelbeVel.SocialPlatforms.SocialManager.SignIn(true, OnSignIn);
    }

    private void OnDestroy()
    {
        CloudDatabase.OnDataLoaded -= OnCloudDataLoaded;
    }

    void OnAdIdLoaded()
    {
        if (subscribed)
            vg_interstitial.OnUniqueIdentifierSet -= OnAdIdLoaded;

        // If sign-in finished first, it set loginCompleted, and the load happens here. If the ID
        // came first, adIDLoaded lets OnSignIn do it.
        adIDLoaded = true;

        Debug.Log("Interstitial ID loaded and google login completed: " + loginCompleted);

        if (loginCompleted)
        {
            Debug.Log("SecurePlayerPrefs Load called from AdIdLoaded");
            SecurePlayerPrefs.Load(false);
        }
    }

    void OnSignIn(bool state)
    {
        Debug.Log("Initialization login state: " + state);

        // The sign-in result does not matter here: a failed login still counts as completed for
        // this handshake.
        if (adIDLoaded)
        {
            Debug.Log("SecurePlayerPrefs Load called from OnSignIn");
            SecurePlayerPrefs.Load(false);
        }
        else
        {
            loginCompleted = true;
        }

        if (!state && loginPrompted)
        {
        }
    }



    void OnCloudDataLoaded()
    {
        Debug.Log("Cloud data loaded and permission handled: " + permissionsHandled);

        // Only the first data load can start the scene, and only once permission is in. If
        // permission comes later, HasPermission starts the scene instead.
        if (!cloudDataLoaded && permissionsHandled)
        {
            StartLoadScene();
        }

        cloudDataLoaded = true;
    }

    void HandlePermissions()
    {
        var permission = CheckPermission();
        Debug.Log("Permission check is: " + permission);
        if (!permission)
        {
            PermissionRequest.SetActive(true);

        }
        else
        {
            HasPermission(true);
        }
    }

    bool CheckPermission()
    {
        return AndroidPermissionsManager.IsPermissionGranted("android.permission.WRITE_EXTERNAL_STORAGE");
    }

    public void RequestPermission()
    {
        AndroidPermissionsManager.RequestPermission(new string[] { "android.permission.WRITE_EXTERNAL_STORAGE" }, RequestPermissionCallback);
    }

    void HasPermission(bool permissionState)
    {
        if (permissionState)
        {
            PermissionRequest.SetActive(false);
            PermissionDenied.SetActive(false);
            permissionsHandled = true;

            // This covers the order where cloud data arrived before the permission was granted.
            if (cloudDataLoaded)
            {
                StartLoadScene();
            }

            Debug.Log("Permission handled and cloud data loaded: " + cloudDataLoaded);
        }
        else
        {
            Debug.Log("Permission has been denied");
            PermissionRequest.SetActive(false);
            PermissionDenied.SetActive(true);

            var denied = IsPermissionDenied();
            Debug.Log("ShouldShowRequestPermissionRationale is: " + denied);
            // A true rationale result shows EnableButton; false shows SettingsButton.
            SettingsButton.SetActive(!denied);
            EnableButton.SetActive(denied);
        }
    }

    private bool IsPermissionDenied()
    {
        // If all of these things are true:
        // - The user has answered "Don't ask again" to the "would you like to allow this permission" dialog, or if the device policy prohibits the app from having that permission.
        // - The app has not yet been granted the permission (e.g. via the in-app system settings page).
        // ref https://developer.android.com/reference/kotlin/androidx/core/app/ActivityCompat#shouldshowrequestpermissionrationale
        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currActivity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
        try
        {
            return currActivity.Call<bool>("shouldShowRequestPermissionRationale", "android.permission.WRITE_EXTERNAL_STORAGE");
        }
        catch (AndroidJavaException e)
        {
            Debug.Log("AndroidJavaException : " + e.Message);
        }

        // Reached only when the Java call throws, which then counts as false and leads to the
        // settings button.
        return false;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void GoToSettings()
    {
        try
        {
            // ref https://answers.unity.com/questions/1185302/how-to-bring-user-to-application-settings-page-in.html
            using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string packageName = currentActivity.Call<string>("getPackageName");

                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                {
                    intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");

                    // 			Intent.FLAG_ACTIVITY_NEW_TASK	0x10000000
                    intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);

                    currentActivity.Call("startActivity", intentObject);
                }
            }

            // Set only when the intent started without an exception, so the focus check runs only
            // after a real trip to settings.
            settingsOpened = true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        Debug.Log("Focus changed: " + focus);

        if(focus && settingsOpened)
        {
            settingsOpened = false;
            var permission = CheckPermission();
            // If the permission is still missing after returning from settings, the denied panel
            // stays as it was.
            if (permission)
            {
                HasPermission(true);
            }
        }
    }

    private void InitializeFirebase()
    {
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        Firebase.Analytics.FirebaseAnalytics.SetUserProperty(Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod, "Google");
        Firebase.Analytics.FirebaseAnalytics.SetUserId(vg_interstitial.UniqueIdentifier);
    }

    private void StartLoadScene()
	{
        @async = SceneManager.LoadSceneAsync(DEFAULT_SCENE_INDEX);
        // Activation stays off until Begin_StartScene turns it back on.
        @async.allowSceneActivation = false;
        StartCoroutine(LoadSceneByIndex());
	}

	private IEnumerator LoadSceneByIndex()
	{
		if (!@async.isDone)
		{
			// Load progress is mapped into the upper 40% of the bar, so progress 0.25 shows 0.6 +
			// 0.1 = 0.7.
			float progress = 0.6f + @async.progress * 0.4f;
			if (slider != null)
			{
				slider.value = progress;
			}

            yield return null;
		}

        Begin_StartScene();
	}

	private void Begin_StartScene()
	{
		if (slider != null)
		{
			slider.value = 1;
		}

		@async.allowSceneActivation = true;
	}
}
