/*
 * Loads and unloads the game's scene sets. Each loader sets the static SceneState and usually
 * kills all DOTween tweens. It then clears the shared asyncOperators list, queues one scene in
 * Single mode followed by Additive overlay scenes, and starts ProcessSceneLoading. That coroutine
 * shows the loading screen and an optional banner, raises the load event, and polls the queued
 * operations until they finish; it then either runs a fake ad load or hides the loading screen,
 * and finally raises OnDoneHandler. Menu and restart requests arrive through EventManager events,
 * which are subscribed only while the component is enabled. Mission scene names come from story
 * quest data or from a random battlemap pick that avoids the previous index.
 */
using BehaviorDesigner.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.LoadingScreen;
using GameSparks.Api;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using WelbeVel.RemoteConfig;
using WelbeVel.Quests;
using System.Linq;
using WelbeVel;

public class LoadInScenes : Singleton<LoadInScenes>
{
	/// <summary>
	/// Raised at the end of ProcessSceneLoading, after every queued operation is done and the
	/// loading screen is handled; it is static, so subscribers need no instance.
	/// </summary>
	public static event Action OnDoneHandler;

	/// <summary>
	/// Remote-config entry whose curScene stays empty until Validated copies OnActiveSceneName into
	/// it.
	/// </summary>
	[Serializable]
	public class DynamicScene : RemoteConfigObject
	{
		[HideInInspector]
		public string curScene = string.Empty;
		public string OnActiveSceneName;


		/// <summary>
		/// Forwards the caller's callback to the base class but passes null for disabledCallback,
		/// so no disabled callback reaches the base.
		/// </summary>
		public override void OnValidate(Action<object> callback = null, Action disabledCallback = null)
		{
			base.OnValidate(callback, null);
		}


		protected override void Validated()
		{
			curScene = OnActiveSceneName;
		}
	}

	public DynamicScene[] HolidayScenes;

	/// <summary>
	/// One-shot flag: when set, the next ProcessSceneLoading skips EventManager.LoadScene and
	/// clears the flag, so later loads raise the event again.
	/// </summary>
	public static bool SkipLoadEvent = false;

	/// <summary>
	/// Checked in ProcessSceneLoading through OnValidate; when it is null, ads count as disabled
	/// and the loading screen is simply hidden.
	/// </summary>
	public RemoteConfigObject AdsEnabled;

	/// <summary>
	/// Set by each loader before it queues scenes; LoadCurrentScene reads it to reload the Hub or
	/// MissionMap.
	/// </summary>
	public static SceneState SceneState { get; protected set; }

	public string selectedCampaign;
	public string selectedMission;

	[HideInInspector]
	public int CurrentMission	{ get; protected set; }			// Current player mission
	[HideInInspector]
	public int CurrentCampaign	{ get; protected set; }			// Current player archipelago
	/// <summary>
	/// Reset to true at the end of every ProcessSceneLoading, so setting it false, as the tutorial
	/// and matchmaker loaders do, suppresses the banner and fake ad for one load only.
	/// </summary>
	public bool ShowAdvertisement;
	public bool ShowMissionScreen;

	/// <summary>
	/// Shared by all loaders and ProcessSceneLoading: each loader clears it and adds its
	/// operations, and the coroutine removes finished ones until the list is empty.
	/// </summary>
	private List<AsyncOperation> asyncOperators = new List<AsyncOperation>();

	/// <summary>
	/// Loads Initialization in Single mode, replacing all open scenes, without changing SceneState.
	/// </summary>
	public void LoadInitialization()
	{
		asyncOperators.Clear();
		asyncOperators.Add(SceneManager.LoadSceneAsync("Initialization", LoadSceneMode.Single));
		StartCoroutine(ProcessSceneLoading());
	}

	/// <summary>
	/// Singleton initialisation hook; the mission and campaign counters start at 1.
	/// </summary>
	protected override void Ini()
	{
		CurrentMission = 1;
		CurrentCampaign = 1;
	}

	/// <summary>
	/// Subscriptions are removed in OnDisable so the static events don't call into a disabled or
	/// destroyed loader.
	/// </summary>
	private void OnEnable()
	{
		EventManager.OnSetDifficulty += EventManager_SetDifficulty;
		EventManager.OnLoadMenu += EventManager_LoadMenu;
		EventManager.OnRestartEndless += EventManager_RestartEndless;
	}

	private void OnDisable()
	{
		EventManager.OnSetDifficulty -= EventManager_SetDifficulty;
		EventManager.OnLoadMenu -= EventManager_LoadMenu;
		EventManager.OnRestartEndless -= EventManager_RestartEndless;
	}

	/// <summary>
	/// Stores the SharedInt itself in the global variable DifficultyLevel and caches its integer
	/// value in Difficulty.
	/// </summary>
	private void EventManager_SetDifficulty(SharedInt item)
	{
		Debug.Log("Difficulty is now: " + item.Value);
		GlobalVariables.Instance.SetVariable("DifficultyLevel", item);

		Difficulty = item.Value;
	}


	[HideInInspector]
	public int Difficulty;

	/// <summary>
	/// Indices 0-2, 3-5, 6-8 and 9-11 cover four environments. Each lists the plain map twice and
	/// the overcast map once, so a uniform random index picks the plain map two times in three.
	/// </summary>
	private string[] campaignNames = new string[]
	{
		"Battlemap_Coastline",
		"Battlemap_Coastline",
		"Battlemap_CoastlineOvercast",

		"Battlemap_Islands",
		"Battlemap_Islands",
		"Battlemap_IslandsOvercast",

		"Battlemap_OpenSea",
		"Battlemap_OpenSea",
		"Battlemap_OpenSeaOvercast",

		"Battlemap_Town",
		"Battlemap_Town",
		"Battlemap_TownOvercast"
	};


	/// <summary>
	/// Index into the name array last used by GetSceneNames; -1 means none yet, so the first random
	/// pick never needs adjusting.
	/// </summary>
	private int lastCampaign = -1;

	public void LoadCurrentScene()
	{
		// Only Hub and MissionMap trigger a load; None, Gameplay and any state not listed leave
		// the scenes as they are.
		switch (SceneState)
		{
			case SceneState.None:
			break;
			case SceneState.Hub:
				LoadMenu();
			break;
			case SceneState.MissionMap:
				LoadMissionMap();
			break;
			case SceneState.Gameplay:
			break;
		}
	}

	public void LoadMenu()
	{
		EventManager_LoadMenu();
	}

	/// <summary>
	/// Each overlay is unloaded only if it is currently loaded, so this works after any loader,
	/// whichever overlays it added.
	/// </summary>
	private void UnloadBaseScenes()
	{
		if (SceneManager.GetSceneByName("Essentials").isLoaded) {
			SceneManager.UnloadSceneAsync("Essentials");
		}

		if (SceneManager.GetSceneByName("VictoryAnimation").isLoaded) {
			SceneManager.UnloadSceneAsync("VictoryAnimation");
		}

		if (SceneManager.GetSceneByName("TreasureMapAnimation").isLoaded) {
			SceneManager.UnloadSceneAsync("TreasureMapAnimation");
		}

		if (SceneManager.GetSceneByName("TreasureAnimation").isLoaded) {
			SceneManager.UnloadSceneAsync("TreasureAnimation");
		}

		if (SceneManager.GetSceneByName("DefeatAnimation").isLoaded) {
			SceneManager.UnloadSceneAsync("DefeatAnimation");
		}

        if (SceneManager.GetSceneByName("EndlessClearAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessClearAnimation");
        }

        if (SceneManager.GetSceneByName("EndlessFailAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessFailAnimation");
        }
    }

	/// <summary>
	/// Unloads MissionDestroy and the scene named Campaign plus lastCampaign, e.g. Campaign5 when
	/// lastCampaign is 5.
	/// </summary>
	private void UnloadMissionScenes(int mission, int campaign)
	{
		SceneManager.UnloadSceneAsync("MissionDestroy");
		SceneManager.UnloadSceneAsync("Campaign" + lastCampaign);		
	}

	/// <summary>
	/// Unloads the Campaign4 and Endless scenes, each only if it is loaded.
	/// </summary>
	private void UnloadEndless()
	{
		if (SceneManager.GetSceneByName("Campaign4").isLoaded) {
			SceneManager.UnloadSceneAsync("Campaign4");
		}

		if (SceneManager.GetSceneByName("Endless").isLoaded) {
			SceneManager.UnloadSceneAsync("Endless");
		}
	}

	/// <summary>
	/// Endless, fort-defence and legendary-ship loads share Fort_Easy_A as the Single base with
	/// Essentials, Victory and Defeat overlays; only the last additive scene and SceneState differ.
	/// </summary>
	public void LoadEndless()
	{
		SceneState = SceneState.Endless;

		// KillAll(false) stops every running tween without completing it, before the scenes are
		// replaced.
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();

		asyncOperators.Add(SceneManager.LoadSceneAsync("Fort_Easy_A", LoadSceneMode.Single));
		asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("Endless", LoadSceneMode.Additive));

		StartCoroutine(ProcessSceneLoading());
	}

    public void LoadFortDefence()
    {
        SceneState = SceneState.FortDefence;

        DG.Tweening.DOTween.KillAll(false);
        asyncOperators.Clear();

        asyncOperators.Add(SceneManager.LoadSceneAsync("Fort_Easy_A", LoadSceneMode.Single));
        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("SettlementFortDefence", LoadSceneMode.Additive));

        StartCoroutine(ProcessSceneLoading());
    }

    public void LoadLegendaryShipGameplay()
    {
        SceneState = SceneState.Gameplay;

        DG.Tweening.DOTween.KillAll(false);
        asyncOperators.Clear();

        asyncOperators.Add(SceneManager.LoadSceneAsync("Fort_Easy_A", LoadSceneMode.Single));
        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("MissionDestroy", LoadSceneMode.Additive));

        StartCoroutine(ProcessSceneLoading());
    }

    /// <summary>
    /// Replaces the Victory and Defeat overlays with fresh copies while leaving SceneState and the
    /// other scenes as they are; the loading screen still shows until both loads finish.
    /// </summary>
    public void ReloadAnimationScenes()
    {
        asyncOperators.Clear();

        if (SceneManager.GetSceneByName("VictoryAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("VictoryAnimation");
        }

        if (SceneManager.GetSceneByName("DefeatAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("DefeatAnimation");
        }

        asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));

        StartCoroutine(ProcessSceneLoading());
    }

    public void LoadMissionMap()
	{
		LoadMissionMapScene();
	}
	
	public void LoadGameplay()
	{
		LoadScenes();
	}

	public void LoadTreasureGameplay()
	{
		LoadTreasureScenes();
	}

	/// <summary>
	/// If no current enemy is set, the method returns after setting SceneState and clearing the
	/// list, so no scene loads and no loading screen appears.
	/// </summary>
	private void LoadScenes()
	{
		SceneState = SceneState.Gameplay;
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();

		if (PlayerData.CurrentEnemy == null)
		{
			return;
		}

        GetSceneNames(out string environment, out string mission);

        asyncOperators.Add(SceneManager.LoadSceneAsync(environment, LoadSceneMode.Single));
		asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
		// Main-quest enemies get the treasure-map animation in place of the normal victory
		// overlay.
		if (PlayerData.CurrentEnemy.MainQuestEnemy) {
			asyncOperators.Add(SceneManager.LoadSceneAsync("TreasureMapAnimation", LoadSceneMode.Additive));
		}
		else {
			asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
		}
		asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync(mission, LoadSceneMode.Additive));

		StartCoroutine(ProcessSceneLoading());
	}


    /// <summary>
    /// Story-quest enemies take both scene names from the quest at CurrentStoryQuestIndex; every
    /// other fight gets a random battlemap with MissionDestroy as the mission scene.
    /// </summary>
    private void GetSceneNames(out string environment, out string mission)
    {
		if (PlayerData.CurrentEnemy != null && PlayerData.CurrentEnemy.IsStoryQuest)
		{
            StoryQuestProperties quest = Database.Instance.StoryQuestline.StoryQuestLineProperties
                                                            [Account.Instance.CurrentStoryQuestIndex];
            environment = quest.EnvironmentSceneName;
            mission = quest.MissionSceneName;
            return;
		}

        int newCampaign = lastCampaign;

        string[] names = campaignNames;

        // Ships with the Spoopy ability choose only among the four overcast maps.
        if(Account.Instance.CurrentPlayerShipData.Ability == PlayerShipData.SpecialAbility.Spoopy)
		{
            names = new string[]
			{
                "Battlemap_CoastlineOvercast",
                "Battlemap_IslandsOvercast",                
                "Battlemap_OpenSeaOvercast",
                "Battlemap_TownOvercast"
            };
		}

		// Random.Range with int arguments excludes the upper bound, giving 0 to names.Length - 1.
		newCampaign = UnityEngine.Random.Range(0, names.Length);

		// Mathf.Repeat wraps past the end: with 12 names, a repeated 11 becomes Repeat(12, 12) =
		// 0.
		if (newCampaign == lastCampaign)
		{
			newCampaign = (int)Mathf.Repeat(newCampaign + 1, names.Length); // Make sure we dont pick the same campaign, by incrementing if we do :)
        }

        lastCampaign = newCampaign;

        environment = names[newCampaign];
        mission = "MissionDestroy";
    }

    private string[] multiplayerMaps = new string[]
	{
		"Multiplayer_Islands",
		"Multiplayer_Tropical"
	};

	/// <summary>
	/// Both entries are Hub, so the random pick in EventManager_LoadMenu always loads Hub.
	/// </summary>
	private string[] hubNames = new string[]
	{
		"Hub",
		"Hub"
	};

	/// <summary>
	/// The first entry is loaded Single and the rest Additive. Null entries are skipped, but the
	/// mode depends on position, so a null first entry leaves every loaded scene additive.
	/// </summary>
	public void LoadCustomScenes(string[] scenes)
	{
		if (scenes.Length == 0)
		{
			return;
		}

		SceneState = SceneState.Custom;
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();

		for (int i = 0; i < scenes.Length; i++) {
			if (scenes[i] != null) {
				asyncOperators.Add(SceneManager.LoadSceneAsync(scenes[i], i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive));
			}
        }
		
		StartCoroutine (ProcessSceneLoading());
    }

	private void LoadTreasureScenes()
	{
		SceneState = SceneState.Gameplay;
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();

		// The treasure quest for CurrentTreasureID supplies the map scene, loaded Single, and a
		// treasure scene layered with the hidden-treasure mission.
		TreasureData data = Database.Instance.GetTreasureQuest(PlayerData.CurrentTreasureID).TreasureData;
		asyncOperators.Add(SceneManager.LoadSceneAsync(data.MapScene, LoadSceneMode.Single));
		asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("TreasureAnimation", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync(data.TreasureScene, LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("MissionHiddenTreasure", LoadSceneMode.Additive));

		StartCoroutine(ProcessSceneLoading());
	}

	private void LoadMissionMapScene()
	{
		SceneState = SceneState.MissionMap;
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();

		asyncOperators.Add(SceneManager.LoadSceneAsync("MissionMap", LoadSceneMode.Single));

		// The quest's mission-map overlay is added only for a non-ReachLevel story quest whose
		// index lies inside the questline array.
		if (QuestManager.StoryQuest != null && QuestManager.StoryQuest.QuestData.QuestType != QuestType.ReachLevel &&
			Account.Instance.CurrentStoryQuestIndex < Database.Instance.StoryQuestline.StoryQuestLineProperties.Length)
		{
			StoryQuestProperties quest = Database.Instance.StoryQuestline.StoryQuestLineProperties
															[Account.Instance.CurrentStoryQuestIndex];

			if (!string.IsNullOrEmpty(quest.MissionMapSceneName)) {
				asyncOperators.Add(SceneManager.LoadSceneAsync(quest.MissionMapSceneName, LoadSceneMode.Additive));
			}
		}

		StartCoroutine(ProcessSceneLoading());
	}

	public void LoadMissionMapTutorial()
	{
		SceneState = SceneState.MissionMap;
		ShowAdvertisement = false;
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();

		// Starts the loading screen's ad cooldown as well as suppressing ads for this load.
		Singleton<WelbeVel.LoadingScreen.LoadingScreen>.Instance.SetAdCooldown();

		asyncOperators.Add(SceneManager.LoadSceneAsync("MissionMap", LoadSceneMode.Single));
		asyncOperators.Add(SceneManager.LoadSceneAsync("Tutorial", LoadSceneMode.Additive));

		StartCoroutine(ProcessSceneLoading());
	}

	public void LoadGameplayTutorial(int tutorialMission)
	{
		SceneState = SceneState.Gameplay;
		ShowAdvertisement = false;
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();

		Singleton<WelbeVel.LoadingScreen.LoadingScreen>.Instance.SetAdCooldown();

		asyncOperators.Add(SceneManager.LoadSceneAsync("Battlemap_Islands", LoadSceneMode.Single));
		asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
		// tutorialMission is appended to the scene name, e.g. 2 loads MissionTutorial2.
		asyncOperators.Add(SceneManager.LoadSceneAsync("MissionTutorial" + tutorialMission, LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("Tutorial", LoadSceneMode.Additive));

		StartCoroutine(ProcessSceneLoading());
	}

#region MPSceneHandeling

	/// <summary>
	/// Shared reset used by the multiplayer match loader.
	/// </summary>
	void Cleanup()
	{
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();	
	}

	public void LoadMatchMaker()
	{
		SceneState = SceneState.Gameplay;
		ShowAdvertisement = false;
		DG.Tweening.DOTween.KillAll(false);
		asyncOperators.Clear();
		asyncOperators.Add(SceneManager.LoadSceneAsync("MultiplayerStartScene", LoadSceneMode.Single));
		StartCoroutine(ProcessSceneLoading());
	}

	/// <summary>
	/// Remembered so UnloadMatch can unload the same map; index must be valid for multiplayerMaps,
	/// that is 0 or 1.
	/// </summary>
	string lastMatch;
	public void LoadMatch(int index)
	{
		SceneState = SceneState.Gameplay;
		Cleanup();
		lastMatch = multiplayerMaps[index];
		asyncOperators.Add(SceneManager.LoadSceneAsync(lastMatch, LoadSceneMode.Single));
		asyncOperators.Add(SceneManager.LoadSceneAsync("NetworkEssentials", LoadSceneMode.Additive));
		// The map name is passed to ProcessSceneLoading, which makes it the active scene once all
		// operations finish.
		StartCoroutine(ProcessSceneLoading(lastMatch));
	}

	public void UnloadMatch()
	{
		if (SceneManager.GetSceneByName("NetworkEssentials").isLoaded) {
			SceneManager.UnloadSceneAsync("NetworkEssentials");
		}

		if (SceneManager.GetSceneByName(lastMatch).isLoaded) {
			SceneManager.UnloadSceneAsync(lastMatch);
		}
	}
#endregion

	/// <summary>
	/// Runs one load cycle over whatever asyncOperators holds while it polls.
	/// </summary>
	private IEnumerator ProcessSceneLoading(string customActiveScene = "")
	{
		bool noAds = Account.Instance.NoAds;
        WelbeVel.LoadingScreen.LoadingScreen.Instance.ShowLoadingScreen();

		if (!noAds && AAdsHandler.Instance != null && ShowAdvertisement)
		{
			AAdsHandler.Instance.ShowBannerAd(AAdsHandler.BannerPosition.Top, null);
		}
	
		// Yields one frame after showing the loading screen and banner, before raising the load
		// event.
		yield return null;

		if (!SkipLoadEvent)
		{
			EventManager.LoadScene();
		}
		else
		{
			SkipLoadEvent = false;
		}

		while (asyncOperators.Count > 0)
		{
			// Iterating backward keeps indices valid while finished operations are removed.
			for (int i = asyncOperators.Count - 1; i >= 0; i--)
			{
				if (asyncOperators[i].isDone)
				{
					asyncOperators.RemoveAt(i);
				}
			}

			yield return null;
		}

		if (!string.IsNullOrEmpty(customActiveScene))
		{
			Scene currentScene = SceneManager.GetSceneByName(customActiveScene);

			if (currentScene.IsValid()) {
				SceneManager.SetActiveScene(currentScene);
			}
		}

		bool adsEnabled = false;
		// adsEnabled stays false unless the OnValidate callback has run by the time it is read
		// below.
		if (AdsEnabled != null) {
			AdsEnabled.OnValidate((value) => {
				adsEnabled = AdsEnabled.IsActive;
			}, null);
		}

		Debug.Log ("Ads enabled is: " + adsEnabled);
		// When ads are enabled remotely, not bought off and allowed for this load, LoadFake is
		// called in place of hiding the loading screen.
		if (adsEnabled && !noAds && ShowAdvertisement)
		{
			WelbeVel.LoadingScreen.LoadingScreen.Instance.LoadFake(null, true);
		}
		else
		{
			WelbeVel.LoadingScreen.LoadingScreen.Instance.HideLoadingScreen();		
		}

		ShowAdvertisement = true;

		if (AAdsHandler.Instance != null){
			AAdsHandler.Instance.HideBannerAd();
		}

		if (OnDoneHandler != null)
		{
			OnDoneHandler();
		}
	}
	
	/// <summary>
	/// Removes base overlays, endless scenes and mission scenes, then loads a new gameplay set
	/// through LoadScenes.
	/// </summary>
	private void EventManager_RestartMission()
	{
		UnloadBaseScenes();
		UnloadEndless();
		UnloadMissionScenes(CurrentMission, CurrentCampaign);
		LoadScenes();
	}

	private void EventManager_RestartEndless()
	{
		UnloadBaseScenes();
		UnloadEndless();
		LoadEndless();
	}

	/// <summary>
	/// Hub replaces all scenes; HubEssentials and the optional dialogue and quest overlays are
	/// layered on it.
	/// </summary>
	private void EventManager_LoadMenu()
	{
		SceneState = SceneState.Hub;
		asyncOperators.Clear();
		int hubIndex = UnityEngine.Random.Range(0, hubNames.Length);
		string sceneName = hubNames[hubIndex];
		asyncOperators.Add(SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single));
		asyncOperators.Add(SceneManager.LoadSceneAsync("HubEssentials", LoadSceneMode.Additive));

		// HubStoryDialogue is added only on the first menu load; the flag is saved as soon as the
		// load is queued, not after it finishes.
		if (SecurePlayerPrefs.GetInt("Hub_tutorial", 0) == 0)
		{
			asyncOperators.Add(SceneManager.LoadSceneAsync("HubStoryDialogue", LoadSceneMode.Additive));
			SecurePlayerPrefs.SetInt("Hub_tutorial", 1);
			SecurePlayerPrefs.Save();
		}

		// The quest's hub overlay is added for any non-ReachLevel story quest with a non-empty
		// HubSceneName.
		if (QuestManager.StoryQuest != null && QuestManager.StoryQuest.QuestData.QuestType != QuestType.ReachLevel)
		{
			StoryQuestProperties quest = Database.Instance.StoryQuestline.StoryQuestLineProperties
															[Account.Instance.CurrentStoryQuestIndex];

			if (!string.IsNullOrEmpty(quest.HubSceneName)) {
				asyncOperators.Add(SceneManager.LoadSceneAsync(quest.HubSceneName, LoadSceneMode.Additive));
			}
		}

		StartCoroutine(ProcessSceneLoading());
	}

	/// <summary>
	/// After LoadMatch this returns the multiplayer map that ProcessSceneLoading set as active.
	/// </summary>
	public string GetCurrentScene()
	{
		string active = SceneManager.GetActiveScene().name;

		return active;
	}
}
