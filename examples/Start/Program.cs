// The start: does Unity's part for the game's first scene (build index 0). It makes the scene's objects in code
// as the scene file would hold them (the game's own PreInitialization, the panels and slider its fields point at,
// and the house-ad object that gives the advertising id), runs the engine stand-in's frame loop, and stops when
// the game has asked for its next scene. All that happens in between is the game's own code.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        string next = Boot(900);
        Console.WriteLine(next == null
            ? "The game asked for no next scene."
            : "The game asked for its next scene: " + next);
        return next == null ? 1 : 0;
    }

    /// <summary>
    /// Loads scene 0 and runs up to maxFrames frames; answers the scene the game then loaded (its build index
    /// as text), or null if it asked for none.
    /// </summary>
    public static string Boot(int maxFrames)
    {
        string loaded = null;
        Action<Scene, LoadSceneMode> onLoaded = (scene, mode) => loaded = scene.buildIndex.ToString();
        SceneManager.sceneLoaded += onLoaded;

        // Objects of a scene are built inactive, given their serialized fields, then woken together.
        var adObject = new GameObject("vg_interstitial");
        adObject.SetActive(false);
        adObject.AddComponent<vg_interstitial>();

        var root = new GameObject("PreInitialization");
        root.SetActive(false);
        var preInitialization = root.AddComponent<PreInitialization>();
        preInitialization.PermissionRequest = Child(root, "PermissionRequest", false);
        preInitialization.PermissionDenied = Child(root, "PermissionDenied", false);
        preInitialization.SettingsButton = Child(root, "SettingsButton", false);
        preInitialization.EnableButton = Child(root, "EnableButton", false);
        preInitialization.slider = Child(root, "Slider", true).AddComponent<Slider>();

        adObject.SetActive(true);
        root.SetActive(true);

        FrameLoop.RunUntil(() => loaded != null, maxFrames);
        SceneManager.sceneLoaded -= onLoaded;
        return loaded;
    }

    private static GameObject Child(GameObject parent, string name, bool active)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }
}
