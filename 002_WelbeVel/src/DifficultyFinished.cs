/*
 * Shows an end-of-game panel when EventManager reports a completed difficulty. On difficulty 2 or
 * higher it shows the highest-difficulty message; otherwise it shows the next-difficulty offer. It
 * also provides button handlers to return to the menu, to return to the mission list, or to replay
 * on the next difficulty.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using UnityEngine.UI;
using WelbeVel;

public class DifficultyFinished : MonoBehaviour
{

    public GameObject GameCompletedScreen;
    public GameObject HigherDifficultyAvailable;
    public GameObject CompletedHighestDifficulty;
    public Text victoryText;
    private SharedInt difficulty;

    public void Start()
    {
       
    }

    public void OnEnable()
    {
        EventManager.OnDifficultyCompleted += EventManager_OnDifficultyCompleted;
    }
    public void OnDisable()
    {
        EventManager.OnDifficultyCompleted -= EventManager_OnDifficultyCompleted;
    }

    public void LoadMainMenu()
    {
        EventManager.LoadMenu();
    }

    public void LoadNewDifficulty()
    {
        // Steps up one difficulty, capped at 2, so veteran stays veteran. It then selects mission
        // 3 and loads gameplay.
        EventManager.SetDifficulty(Mathf.Min(Singleton<LoadInScenes>.Instance.Difficulty + 1, 2));
        EventManager.SetMission(3);
        Singleton<LoadInScenes>.Instance.LoadGameplay();
    }

    public void LoadMissions()
    {
        // Sets the mission-screen flag on LoadInScenes before returning to the menu.
        Singleton<LoadInScenes>.Instance.ShowMissionScreen = true;
        EventManager.LoadMenu();
    }

    private void EventManager_OnDifficultyCompleted()
    {
        GameCompletedScreen.SetActive(true);

        if (Singleton<LoadInScenes>.Instance.Difficulty >= 2)
        {
            CompletedHighestDifficulty.SetActive(true);
        }else
        {
            HigherDifficultyAvailable.SetActive(true);
        }
    }
}
