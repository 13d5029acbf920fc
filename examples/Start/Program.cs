// The start: does Unity's part for the game's first two scenes. Unity loads the scene the game asks for and wakes
// its objects; there are no scene files here, so each scene's objects are made in code as the scene would hold
// them: scene 0 holds the game's own PreInitialization, the panels and slider its fields point at, the
// house-ad object that gives the advertising id and the ad handler (both kept across scenes); scene 1 holds
// InitializeGame with its ads-consent panel (whose button answers it), the game's RemoteConfig, the game's
// LoadInScenes with its ads setting (the interstitial_ads_enabled key) and the game's Database with its plainest
// data (default global stats, an empty story questline). The engine stand-in's frame
// loop then runs until the game asks for its next scene; where the game first shows the ads-consent panel, the
// player reads it for a few seconds and answers it with its button. Then the player closes the game. All that
// happens in between is the game's own code.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        string next = Boot(900);
        Console.WriteLine("The game asked for its next scene: " + (next ?? "none"));
        if (next == "1")
        {
            next = Initialize(900);
            Console.WriteLine("The game asked for its next scene: " + (next ?? "none"));
        }
        Application.Quit();
        FrameLoop.Step();
        return next == null ? 1 : 0;
    }

    /// <summary>Loads scene 0 and runs up to maxFrames frames; answers the scene the game then loaded.</summary>
    public static string Boot(int maxFrames)
    {
        return Run(PreInitializationScene, maxFrames);
    }

    /// <summary>Loads scene 1 and runs up to maxFrames frames; answers the scene the game then loaded.</summary>
    public static string Initialize(int maxFrames)
    {
        return Run(InitializationScene, maxFrames);
    }

    /// <summary>The button of scene 1's ads-consent panel; null while scene 0 runs.</summary>
    private static Button consentButton;

    /// <summary>
    /// Builds a scene and runs up to maxFrames frames; answers the first scene the game then loaded (its build
    /// index, or its name when it was asked for by name), or null if it loaded none. If the game shows the
    /// ads-consent panel first, the player answers it with the panel's button.
    /// </summary>
    private static string Run(Action buildScene, int maxFrames)
    {
        string loaded = null;
        Action<Scene, LoadSceneMode> onLoaded = (scene, mode) =>
        {
            if (loaded == null) loaded = scene.buildIndex >= 0 ? scene.buildIndex.ToString() : scene.name;
        };
        SceneManager.sceneLoaded += onLoaded;
        int requestedBefore = SceneManager.Requested.Count;
        consentButton = null;
        buildScene();
        Func<bool> consentShown = () => consentButton != null && consentButton.gameObject.activeInHierarchy;
        FrameLoop.RunUntil(() => loaded != null || consentShown(), maxFrames);
        if (loaded == null && consentShown())
        {
            Console.WriteLine("The game shows the ads-consent panel");
            // The player takes a few seconds to read the panel before pressing its button.
            FrameLoop.RunUntil(() => loaded != null, 90);
            string asked = string.Join(", ", SceneManager.Requested.Skip(requestedBefore));
            Console.WriteLine("Scenes the game asked for while the panel is shown: " + (asked == "" ? "none" : asked));
            if (loaded == null)
            {
                Console.WriteLine("The player answers the ads-consent panel");
                consentButton.onClick.Invoke();
                FrameLoop.RunUntil(() => loaded != null, maxFrames);
            }
        }
        SceneManager.sceneLoaded -= onLoaded;
        return loaded;
    }

    private static void PreInitializationScene()
    {
        var adObject = Inactive("vg_interstitial");
        adObject.AddComponent<vg_interstitial>();
        var adsHandlerObject = Inactive("AdsHandler");
        adsHandlerObject.AddComponent<HeyzapHandler>();

        var root = Inactive("PreInitialization");
        var preInitialization = root.AddComponent<PreInitialization>();
        preInitialization.PermissionRequest = Child(root, "PermissionRequest", false);
        preInitialization.PermissionDenied = Child(root, "PermissionDenied", false);
        preInitialization.SettingsButton = Child(root, "SettingsButton", false);
        preInitialization.EnableButton = Child(root, "EnableButton", false);
        preInitialization.slider = Child(root, "Slider", true).AddComponent<Slider>();

        adObject.SetActive(true);
        adsHandlerObject.SetActive(true);
        root.SetActive(true);
    }

    private static void InitializationScene()
    {
        var databaseObject = Inactive("Database");
        var database = databaseObject.AddComponent<Database>();
        database.GlobalStats = ScriptableObject.CreateInstance<GlobalStats>();
        database.StoryQuestline = ScriptableObject.CreateInstance<StoryQuestline>();

        var remoteConfigObject = Inactive("RemoteConfig");
        remoteConfigObject.AddComponent<WelbeVel.RemoteConfig.RemoteConfig>();

        var loadInScenesObject = Inactive("LoadInScenes");
        loadInScenesObject.AddComponent<LoadInScenes>().AdsEnabled = new WelbeVel.RemoteConfig.RemoteConfigObject { Key = "interstitial_ads_enabled" };

        var root = Inactive("Initialization");
        var initializeGame = root.AddComponent<InitializeGame>();
        initializeGame.logoTime = 1f;
        initializeGame.PermissionRequest = Child(root, "PermissionRequest", false);
        consentButton = Child(initializeGame.PermissionRequest, "AcceptButton", true).AddComponent<Button>();
        consentButton.onClick.AddListener(initializeGame.HandleAdvertisingPermission);
        initializeGame.NoCloudDataWarning = Child(root, "NoCloudDataWarning", false);
        initializeGame.slider = Child(root, "Slider", true).AddComponent<Slider>();

        databaseObject.SetActive(true);
        remoteConfigObject.SetActive(true);
        loadInScenesObject.SetActive(true);
        root.SetActive(true);
    }

    /// <summary>Objects of a scene are made inactive, given their serialized fields, then woken together.</summary>
    private static GameObject Inactive(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    private static GameObject Child(GameObject parent, string name, bool active)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }
}
