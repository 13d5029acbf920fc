/*
 * Runs a startup screen as a three-state machine. ShowLogo fills a progress slider while a timer
 * runs. LoadScene starts Firebase setup, shows an advertising-permission panel when one is needed,
 * and then loads NextScene in the background. StartScene lets that loaded scene activate.
 * StateMachine finds the Begin_ and Update_ methods here by name, so these methods must keep their
 * prefixes and match the enum member names.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Firebase.Analytics;
using Firebase;

using System.Collections;
using WelbeVel.Notifications;
using WelbeVel.RemoteConfig;

public class Initialization : MonoBehaviour
{
	public enum State
	{
		ShowLogo,
		LoadScene,
		StartScene,
	}
	
	public string NextScene;
    public GameObject PermissionRequest;
	public float logoTime;
	public Slider slider;
	
	protected float loadCounter;
	
	protected AsyncOperation async;

	public bool InitializeSocialPlatforms;
	public UnityEvent onAuthenticate;

	protected StateMachine<State> state;
	protected bool permissionsHandled;

	protected virtual void Awake()
	{
		// The machine must exist before Start and the first Update, because both of them use it.
		state = new StateMachine<State>(this);
	}
	
	protected virtual void Update()
	{
		state.Update();
	}
	
	protected virtual void Start()
	{
        Time.timeScale = 1;
		state.SetState(State.ShowLogo);
		WelbeVel.Analytics.AnalyticsManager.CreateScreen("Game Started Up");
	}

	protected virtual void Update_ShowLogo()
	{
		loadCounter += Time.deltaTime;

		if(slider!=null)
		{
			// The logo phase covers the first 60% of the bar. With logoTime 2, after one second
			// the value is 1 / 2 * 0.6 = 0.3.
			slider.value = loadCounter/logoTime * 0.6f;
		}

		if(loadCounter > logoTime)
		{
			state.SetState(State.LoadScene);
		}	
	}

	protected virtual void Begin_LoadScene()
	{

		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
{
  if ( task.Result == Firebase.DependencyStatus.Available)
		{
		  InitializeFirebase();
		}
		else
		{
		  Debug.LogError("Could not resolve all Firebase dependencies: " + task.Result);
		}
});

        // Only HandleAdvertisingPermission sets this flag. Once the panel has been answered, later
        // launches go straight to loading.
        if (PlayerPrefs.GetInt("AdvertisingPermissionHandled", 0) == 0)
        {
            var adPermissionRC = new RemoteConfigObject()
            { 
                Key = "gdpr",
            };
            // The two callbacks go to the "gdpr" remote config check, so loading continues through
            // one of them rather than directly from here.
            adPermissionRC.OnValidate(ShowAdvertisingPermission, LoadNextScene);
        }
        else
        {
            LoadNextScene();
        }
	}

    void ShowAdvertisingPermission(object value = null)
    {
        PermissionRequest.SetActive(true);
    }

    public void HandleAdvertisingPermission()
    {
        PlayerPrefs.SetInt("AdvertisingPermissionHandled", 1);
        PermissionRequest.SetActive(false);
        LoadNextScene();
    }

    public void LoadNextScene()
    {
        StartCoroutine(LoadSceneByIndex());
    }

	protected virtual void InitializeFirebase()
	{
		Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);		
		Firebase.Analytics.FirebaseAnalytics.SetUserProperty(Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod, "Google");
		Firebase.Analytics.FirebaseAnalytics.SetUserId(vg_interstitial.UniqueIdentifier);
	}
	protected virtual IEnumerator LoadSceneByIndex()
	{
		async = SceneManager.LoadSceneAsync(NextScene);
        WelbeVel.Singleton<LoadInScenes>.Instance.LoadGameplay();
		async.allowSceneActivation = false;

		// While activation is held back, Unity stops reporting progress at 0.9, so waiting for
		// 0.85 is what ends the loop. For example, progress 0.5 maps to 0.6 + 0.5 * 0.4 = 0.8 on
		// the slider.
		while (async.progress < 0.85f)
		{
			float progress = 0.6f + async.progress * 0.4f;
			if(slider!=null)
			{
				slider.value = progress;
			}

			yield return null;
		}

		// Entering StartScene calls Begin_StartScene through the state machine, which releases the
		// scene held above.
		state.SetState(State.StartScene);
	}
	
	protected virtual void Begin_StartScene()
	{
		if(slider!=null)
		{
			slider.value = 1;
		}

		// Lets the held scene finish loading and replace this one.
		async.allowSceneActivation = true;
	}
}
