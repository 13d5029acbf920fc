using UnityEngine;

/// <summary>
/// Tracks the campaign levels completed on each difficulty (0 Normal, 1 Hard, 2 Veteran). A
/// completed mission is recorded for LoadInScenes' current mission and difficulty. Levels are
/// 1-based; level 1 is always unlocked and each completed level unlocks the next.
/// Completions are kept in SecurePlayerPrefs as a bit per difficulty under "LevelCompleted_" + level.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }

    private const string CompletedKey = "LevelCompleted_";

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void OnEnable()
    {
        EventManager.OnMissionComplete += EventManager_OnMissionComplete;
    }

    void OnDisable()
    {
        EventManager.OnMissionComplete -= EventManager_OnMissionComplete;
    }

    private void EventManager_OnMissionComplete()
    {
        LoadInScenes loader = LoadInScenes.Instance;
        int level = loader.CurrentMission;
        int completed = SecurePlayerPrefs.GetInt(CompletedKey + level, 0);
        SecurePlayerPrefs.SetInt(CompletedKey + level, completed | (1 << loader.Difficulty));
    }

    /// <summary>
    /// The number of levels the player may play: one more than the completed levels in a row from
    /// level 1.
    /// </summary>
    public int UnlockedLevels
    {
        get
        {
            int level = 1;
            while (SecurePlayerPrefs.GetInt(CompletedKey + level, 0) != 0)
            {
                level++;
            }
            return level;
        }
    }

    /// <summary>
    /// One more than the highest difficulty completed on level, or 0 when it was never completed.
    /// For example Normal and Hard completed give 2, which unlocks Veteran.
    /// </summary>
    public int GetDifficultyUnlocked(int level)
    {
        int completed = SecurePlayerPrefs.GetInt(CompletedKey + level, 0);
        int unlocked = 0;
        while (completed >> unlocked != 0)
        {
            unlocked++;
        }
        return unlocked;
    }

    public static bool IsLevelCompleted(int level, int difficulty)
    {
        return (SecurePlayerPrefs.GetInt(CompletedKey + level, 0) & (1 << difficulty)) != 0;
    }
}
