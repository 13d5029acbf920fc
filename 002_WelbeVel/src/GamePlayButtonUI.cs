/*
 * Drives one gameplay menu button. Awake wires the click handler and may rewrite the button's Type
 * and label from scene state. OnClick then dispatches on that Type to scene loading, menu, event
 * or endless-mode calls. Because Awake runs before any click, a NextMission button on mission 23
 * acts as CompletedDifficulty. A RestartMission button with VariableState set acts as EndEndless
 * while an EndlessManager instance exists. Both methods are virtual so subclasses can extend the
 * setup and the dispatch.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

[RequireComponent(typeof(UIButton))]
public class GamePlayButtonUI : MonoBehaviour
{
    public enum ButtonType
    {
        NextMission,
        RestartMission,
        UpradeMenu,
        LoadMenu,
        CompletedDifficulty,
        NextWave,
        QuitEndless,
        ReplayEndless,
        EndEndless,
        LoadMissionMap,
    }

    public ButtonType Type;
    protected UIButton UIButton;

    /// <summary>
    /// When set, RestartMission and LoadMenu buttons relabel themselves in Awake, choosing
    /// endless-mode or mission wording by whether an EndlessManager instance exists.
    /// </summary>
    public bool VariableState;

    protected virtual void Awake()
    {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);

        // Runs once, after the listener is added; any Type change made here is what every later
        // OnClick sees.
        switch (Type)
        {
            case ButtonType.NextMission:
                {
                    int currentMission = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission;
                    // On mission 23 the button becomes CompletedDifficulty, so a click raises
                    // EventManager.DifficultyCompleted instead of loading the menu through
                    // LoadInScenes.
                    if (currentMission == 23)
                    {
                        Type = ButtonType.CompletedDifficulty;
                    }
                    break;
                }
            case ButtonType.RestartMission:
                {
                    // Expects a Text child; the label is only changed when VariableState is set,
                    // otherwise the prefab's text stays.
                    Text text = GetComponentInChildren<Text>();
                    if (VariableState)
                    {
                        if (EndlessManager.Instance != null)
                        {
                            text.text = I2.Loc.ScriptLocalization.Get("Pause Screen/End Run Button");
                            // Retyping here makes the click end the endless run as a failed wave
                            // instead of restarting.
                            Type = ButtonType.EndEndless;
                        }
                        else
                            text.text = I2.Loc.ScriptLocalization.Get("Pause Screen/Restart Mission Button");
                    }

                    break;
                }
            case ButtonType.UpradeMenu:
                break;
            case ButtonType.LoadMenu:
                {
                    Text text = GetComponentInChildren<Text>();
                    if (VariableState)
                    {
                        if (EndlessManager.Instance != null)
                        {
                            text.text = I2.Loc.ScriptLocalization.Get("Pause Screen/Abort Endless Button");
                        }
                        else
                            text.text = I2.Loc.ScriptLocalization.Get("Pause Screen/Abort Mission Button");
                    }
                    break;
                }
            case ButtonType.CompletedDifficulty:
                break;
            case ButtonType.NextWave:
                break;
            case ButtonType.QuitEndless:
                break;
            case ButtonType.ReplayEndless:
                break;
        }
    }

    protected virtual void OnClick()
    {
        switch (Type)
        {
            case ButtonType.NextMission:
                WelbeVel.Singleton<LoadInScenes>.Instance.LoadMenu();
                break;
            case ButtonType.UpradeMenu:
                WelbeVel.UI.MenuManager.OpenMenuInScene("Upgrades", "GUI");
                EventManager.LoadMenu();
                break;
            case ButtonType.LoadMenu:
                EventManager.LoadMenu();
                break;
            case ButtonType.CompletedDifficulty:
                EventManager.DifficultyCompleted();
                break;
            case ButtonType.NextWave:
                MenuManager.Instance.CloseMenu("EndlessComplete");
                EndlessManager.Instance.LoadNextWave();
                break;
            case ButtonType.QuitEndless:
                MenuManager.Instance.OpenMenu("EndofEndless", true, true);
                break;
            case ButtonType.ReplayEndless:
                EventManager.RestartEndless();
                break;
            case ButtonType.EndEndless:
                // Resets time to normal speed before the menu is closed and the current wave is
                // reported as failed.
                Time.timeScale = 1;
                MenuManager.Instance.CloseCurrentMenu(false);
                // Reads CurrentWave from EndlessManager.Instance at click time, so an endless
                // session must still exist when this button is pressed.
                EventManager.WaveFailed(EndlessManager.Instance.CurrentWave);
                break;
            case ButtonType.LoadMissionMap:
                WelbeVel.Singleton<LoadInScenes>.Instance.LoadMissionMap();
                break;
        }
    }
}
