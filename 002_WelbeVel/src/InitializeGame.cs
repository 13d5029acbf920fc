/*
 * Startup scene controller built on Initialization. Awake hooks LoadData to secure-prefs and cloud
 * load events, bumps the start-up counter, starts a cloud load if needed and sets up
 * notifications. LoadSceneByIndex shows the loading screen, then validates the "houseads" remote
 * config with LoadGame and LoadGameAfterHouseAd as its two callbacks. LoadGame shows a house
 * interstitial when one exists and continues in LoadGameAfterHouseAd on close; that method picks
 * gameplay or menu.
 */
using System.Collections;
using UnityEngine;
using WelbeVel;
using WelbeVel.Cloud;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.LoadingScreen;
using WelbeVel.Notifications;
using WelbeVel.Quests;
using WelbeVel.RemoteConfig;

public class InitializeGame : Initialization
{
	protected RemoteConfigObject HouseAdsSettings;
	public GameObject NoCloudDataWarning;

	protected override void Awake()
	{
		base.Awake();

		LoadInScenes.Instance.ShowAdvertisement = false;

		SecurePlayerPrefs.OnDataLoaded += LoadData;
		CloudDatabase.OnDataLoaded += this.LoadData;
		LoadData();

		// Increment the counter for the amount of times the app was started.
		int startUpCounter = PlayerPrefs.GetInt("StartUpCounter", 0);
		// A first launch by an account at level 5 or more starts the counter at 3; otherwise it
		// goes from n to n+1, such as 0 to 1 on a new account.
		if (startUpCounter == 0 && Account.Instance.Level >= 5)
		{
			PlayerPrefs.SetInt("StartUpCounter", 3);
		}
		else
		{
			PlayerPrefs.SetInt("StartUpCounter", startUpCounter + 1);
		}

		bool cloudLoaded = CloudDatabase.Instance.LoadComplete;
		if (cloudLoaded == false)
		{
			CloudDatabase.Load();
		}

		Debug.Log("Initialize Notifications!");
		Notifications.Initialize();
    }

    protected virtual void LoadData()
    {
    }

    /// <summary>
    /// Removes the handlers that Awake and LoadGame attached, so a destroyed instance is not called
    /// back.
    /// </summary>
    protected virtual void OnDestroy()
	{
		if(vg_interstitial.instance != null)
			vg_interstitial.instance.OnClose -= LoadGameAfterHouseAd;

		SecurePlayerPrefs.OnDataLoaded -= this.LoadData;
		CloudDatabase.OnDataLoaded -= this.LoadData;
	}

	private void FixShowAd()
	{
		// Once CanShowAd is 0 it stays 0; it is cleared when PurchasedCurrency is positive or any
		// product reports IsPurchased.
		if (SecurePlayerPrefs.GetInt("CanShowAd", 1) == 0)
			return;

		if (SecurePlayerPrefs.GetInt("PurchasedCurrency", 0) > 0)
		{
			SecurePlayerPrefs.SetInt("CanShowAd", 0);
			return;
		}

		IAPProduct[] products = IAPManager.Instance.GetAllProducts();

		for (int i = 0; i < products.Length; i++)
		{
			if (products[i].IsPurchased)
			{
				SecurePlayerPrefs.SetInt("CanShowAd", 0);
				break;
			}
		}
	}

	private void LoadGameAfterHouseAd()
	{
		// Avoid Banners and Ads
		LoadInScenes.Instance.ShowAdvertisement = false;
		LoadInScenes.SkipLoadEvent = true;
		SecurePlayerPrefs.SetInt("SaveGameExists", 1);

		// Set the time that we recieved the ad on the LoadingScreen
		LoadingScreen.Instance.SetAdCooldown();

		FixShowAd();

		// Decide whether or not to load into the gameplay or the Menu
		QuestManager.CheckStoryQuest();
		StoryQuestData storyQuest = QuestManager.GetQuest<StoryQuestData>();
		// Only while the current story quest is the first one does startup go straight into a
		// battle against the current story enemy; otherwise the menu loads.
		if (storyQuest != null && storyQuest.StoryQuestID == StoryQuestID.StoryQuest1)
		{
			StoryQuestProperties prop = Singleton<Database>.Instance.StoryQuestline.StoryQuestLineProperties[Singleton<Account>.Instance.CurrentStoryQuestIndex];
			PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(prop);
			PlayerData.CurrentEnemy.StoryQuestEnemy = true;

			PlayerPrefs.SetInt("FirstPurchase", -1);
			LoadInScenes.Instance.LoadGameplay();
		}
		else
			LoadInScenes.Instance.LoadMenu();
	}

	private void LoadGame(object value = null)
	{
		if (vg_interstitial.instance != null)
		{
			// This subscription is removed again in OnDestroy.
			vg_interstitial.instance.OnClose += LoadGameAfterHouseAd;
			vg_interstitial.instance.ShowInterstitial();
		}
		else
		{
			LoadGameAfterHouseAd();
		}
	}

	protected override IEnumerator LoadSceneByIndex()
	{
        LoadingScreen.Instance.ShowLoadingScreen();

        yield return null;
        yield return null;

        HouseAdsSettings = new RemoteConfigObject();
		HouseAdsSettings.Key = "houseads";

		HouseAdsSettings.OnValidate(LoadGame, LoadGameAfterHouseAd);
	}
}
