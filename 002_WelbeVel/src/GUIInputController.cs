using UnityEngine;

/// <summary>
/// Sits on the root of the game's UI. The tutorial reaches UI elements through it by their path
/// below this root ("Header/QuestLog/BTN"), to find them or to show and hide them.
/// </summary>
public class GUIInputController : MonoBehaviour
{
    public static GUIInputController Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// The element at the path below this root, or null when there is none. A trailing slash is
    /// ignored.
    /// </summary>
    public Transform FindByName(string path)
    {
        if (string.IsNullOrEmpty(path))
            return null;

        return transform.Find(path.TrimEnd('/'));
    }

    public void TurnOnByName(string path)
    {
        SetActiveByName(path, true);
    }

    public void TurnOffByName(string path)
    {
        SetActiveByName(path, false);
    }

    private void SetActiveByName(string path, bool state)
    {
        Transform element = FindByName(path);
        if (element == null)
        {
            Debug.LogWarning("GUIInputController: no UI element at " + path);
            return;
        }

        element.gameObject.SetActive(state);
    }
}
