// The start: does Unity's part for the game's first two scenes. Unity loads the scene the game asks for and wakes
// its objects; there are no scene files here, so each scene's objects are made in code as the scene would hold
// them: scene 0 holds the game's own PreInitialization, the panels and slider its fields point at, the
// house-ad object that gives the advertising id and the ad handler (both kept across scenes); scene 1 holds InitializeGame and the game's Database with its
// plainest data (default global stats, an empty story questline). The engine stand-in's frame loop then runs
// until the game asks for its next scene, and the player closes the game. All that happens in between is the
// game's own code.
using System;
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
            next = Run(InitializationScene, 900);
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

    /// <summary>
    /// Builds a scene and runs up to maxFrames frames; answers the first scene the game then loaded (its build
    /// index, or its name when it was asked for by name), or null if it loaded none.
    /// </summary>
    private static string Run(Action buildScene, int maxFrames)
    {
        string loaded = null;
        Action<Scene, LoadSceneMode> onLoaded = (scene, mode) =>
        {
            if (loaded == null) loaded = scene.buildIndex >= 0 ? scene.buildIndex.ToString() : scene.name;
        };
        SceneManager.sceneLoaded += onLoaded;
        buildScene();
        FrameLoop.RunUntil(() => loaded != null, maxFrames);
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

        var root = Inactive("Initialization");
        var initializeGame = root.AddComponent<InitializeGame>();
        initializeGame.logoTime = 1f;
        initializeGame.PermissionRequest = Child(root, "PermissionRequest", false);
        initializeGame.NoCloudDataWarning = Child(root, "NoCloudDataWarning", false);
        initializeGame.slider = Child(root, "Slider", true).AddComponent<Slider>();

        databaseObject.SetActive(true);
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
