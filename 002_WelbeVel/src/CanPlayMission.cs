/*
 * Drives a mission-select screen. Buttons for missions up to the unlocked count are enabled. An
 * episode switch jumps to a mission inside that episode, and the hard and veteran toggles are
 * enabled or locked per mission. Every selection goes through SetMission, which does four things:
 * it stores the one-based selectedLevel, broadcasts it through EventManager.SetMission to
 * listeners such as MissionDescriptions, moves the chosen-button flag and re-checks the difficulty
 * locks. Initialize runs on enable and again on each faction change. StartMission launches
 * gameplay only when the chosen mission does not exceed the unlocked count.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;

public class CanPlayMission : MonoBehaviour
{
    /// <summary>
    /// Copy of LevelManager.UnlockedLevels taken in Initialize and treated as a count of playable
    /// missions: buttons whose index is below it are enabled.
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// Mission buttons in mission order. Index i stands for mission number i + 1, and SetMission
    /// indexes this list directly.
    /// </summary>
    public List<UIButton> buttons = new List<UIButton>();
    public UIToggleGroup DifficultyToggleGroup;

    protected UISwitchMenu _switchMenu;
    private UIButton lastButton;

    [Header("UI")]
    public Text EpisodeNumber;
    [Space]
    public GameObject NormalCompleted;
    public GameObject HardCompleted;
    public GameObject VeteranCompleted;
    public GameObject HardLocked;
    public GameObject VeteranLocked;
    public UIButton HardButton;
    public UIButton VeteranButton;

    /// <summary>
    /// One-based number of the chosen mission, read by StartMission and by the difficulty checks.
    /// </summary>
    private int selectedLevel;

    protected virtual void Awake()
    {
        // Needs a UISwitchMenu on the same GameObject. Its index changes drive OnMenuChanged, so
        // each episode switch also selects a mission.
        _switchMenu = GetComponent<UISwitchMenu>();
        _switchMenu.OnIndexChanged.AddListener(OnMenuChanged);

        if (DifficultyToggleGroup != null)
        {
            DifficultyToggleGroup.OnSelected += OnDifficultyChanged;
        }
    }

    private void OnEnable()
    {
        // Runs before the faction subscription, so the screen is filled from current save data
        // each time it is shown.
        Initialize();
        EventManager.OnFactionChanged += EventManager_OnFactionChanged;
    }

    private void OnDisable()
    {
        EventManager.OnFactionChanged -= EventManager_OnFactionChanged;
    }

    private void EventManager_OnFactionChanged(int item)
    {
        Initialize();
    }

    private void Initialize()
    {
        // Must be read first, because SetButtonsActive, SetEpisode and the clamp in OnMenuChanged
        // all work from this value.
        currentLevel = LevelManager.Instance.UnlockedLevels;
        SetButtonsActive();
        SetButtonsOnClickEvents();
        SetEpisode(currentLevel);
        DifficultyToggleGroup.SelectedIndex = Singleton<LoadInScenes>.Instance.Difficulty;
    }

    protected void SetEpisode(int currentLevel)
    {
        // Episode by unlocked count: below 4 is episode 0, 4–8 is episode 1, 9–13 is episode 2,
        // 14–18 is episode 3, and anything higher is episode 4. For example, 6 unlocked selects
        // episode 1 and then mission index 5, which is mission 6.
        if (currentLevel < 4)
        {
            _switchMenu.SetSelection(0);
        }
        else if (currentLevel < 9)
        {
            _switchMenu.SetSelection(1);
        }
        else if (currentLevel < 14)
        {
            _switchMenu.SetSelection(2);
        }
        else if (currentLevel < 19)
        {
            _switchMenu.SetSelection(3);
        }
        else
        {
            _switchMenu.SetSelection(4);
        }

        // Selects the highest unlocked mission by turning the one-based count into a zero-based
        // button index. At least one mission must be unlocked, since index -1 throws in
        // SetMission.
        SetMission(currentLevel - 1);
    }

    protected void SetButtonsOnClickEvents()
    {
        for (var i = 0; i < buttons.Count; i++)
        {
            // Copies the loop variable so each listener captures its own index instead of the
            // final value of i.
            var tempInt = i;
            buttons[i].onClick.AddListener(() =>
            {
                SetMission(tempInt);
            });
        }
    }

    protected void OnMenuChanged(int index)
    {
        var menu = _switchMenu.Menus[index];

        // Broadcasts the zero-based episode index. MissionDescriptions reacts by retitling the
        // panel and showing that episode's first mission.
        EventManager.SetCampain(index);

        if (EpisodeNumber != null)
        {
            // The % in the localized template is replaced with the one-based episode number, so
            // index 2 shows 3.
            EpisodeNumber.text = I2.Loc.ScriptLocalization.Get("Missions Screen/Episode Text").Replace("%", (index + 1).ToString());
        }

        var currentMissionNumber = currentLevel - 1;

        // Clamps the highest unlocked mission index into the chosen episode's range (0–2, 3–7,
        // 8–12, 13–17, 18–22). For example, with 10 unlocked the index is 9: in episode index 1 it
        // clamps down to 7 (mission 8), and in episode index 3 it clamps up to 13. The clamp can
        // therefore pick a locked mission, which StartMission refuses to launch.
        switch (index + 1)
        {
            case 1:
                SetMission(Mathf.Clamp(currentMissionNumber, 0, 2));
                break;
            case 2:
                SetMission(Mathf.Clamp(currentMissionNumber, 3, 7));
                break;
            case 3:
                SetMission(Mathf.Clamp(currentMissionNumber, 8, 12));
                break;
            case 4:
                SetMission(Mathf.Clamp(currentMissionNumber, 13, 17));
                break;
            case 5:
                SetMission(Mathf.Clamp(currentMissionNumber, 18, 22));
                break;
        }
    }

    protected void SetDifficultyUnlockedUI(int index)
    {
        if (LevelManager.Instance != null)
        {
            // Takes the one-based mission number. A value above 0 unlocks hard, and a value above
            // 1 unlocks veteran.
            var lastDifficultyCompleted = LevelManager.Instance.GetDifficultyUnlocked(index + 1);
            var mission = Singleton<Database>.Instance.GetMission(selectedLevel);

            // Difficulties are 0 normal, 1 hard and 2 veteran. The hard and veteran completion
            // marks show only when the mission offers that difficulty.
            var completed = LevelManager.IsLevelCompleted(selectedLevel, 0);

            if (NormalCompleted != null)
            {
                NormalCompleted.SetActive(completed);
            }

            var isHard = mission.HasDifficulty(1);
            completed = LevelManager.IsLevelCompleted(selectedLevel, 1);

            if (HardCompleted != null)
            {
                HardCompleted.SetActive(completed && isHard);
            }

            if (HardButton != null)
            {
                var canSelect = lastDifficultyCompleted > 0 && isHard;
                HardButton.Interactable = canSelect;
                // The locked overlay is the inverse of the button's interactability.
                HardLocked.SetActive(!canSelect);
            }

            var isVeteran = mission.HasDifficulty(2);
            completed = LevelManager.IsLevelCompleted(selectedLevel, 2);

            if (VeteranCompleted != null)
            {
                VeteranCompleted.SetActive(completed && isVeteran);
            }

            if (VeteranButton != null)
            {
                var canSelect = lastDifficultyCompleted > 1 && isVeteran;
                VeteranButton.Interactable = canSelect;
                VeteranLocked.SetActive(!canSelect);
            }

            // Falls back from the saved difficulty to one allowed here, in order: veteran drops to
            // hard, then hard drops to normal. For example, a saved 2 on a mission with neither
            // hard nor veteran unlocked ends at 0.
            var difficulty = Singleton<LoadInScenes>.Instance.Difficulty;

            if (difficulty == 2)
            {
                if (!isVeteran || lastDifficultyCompleted < 2)
                {
                    difficulty = 1;
                }
            }

            if (difficulty == 1)
            {
                if (!isHard || lastDifficultyCompleted < 1)
                {
                    difficulty = 0;
                }
            }

            // Writes the resolved value back, syncs the toggle group and re-sends the mission so
            // listeners redraw for it.
            if (difficulty != index)
            {
                Singleton<LoadInScenes>.Instance.Difficulty = difficulty;
                DifficultyToggleGroup.SelectedIndex = difficulty;

                EventManager.SetMission(selectedLevel);
            }
        }
    }

    protected void OnDifficultyChanged(int index)
    {
        EventManager.SetDifficulty(index);
        // Re-sending the current mission after the difficulty event makes mission listeners
        // rebuild their difficulty-dependent text, such as rewards.
        EventManager.SetMission(selectedLevel);
    }

    public void StartMission()
    {
        // Keeps a locked mission from loading, since OnMenuChanged's clamp may have selected one.
        if (selectedLevel > LevelManager.Instance.UnlockedLevels)
        {
            return;
        }

        Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
        Singleton<LoadInScenes>.Instance.LoadGameplay();
    }

    protected void SetMission(int index)
    {
        // Converts the zero-based button index into the one-based mission number used by
        // EventManager and Database.
        selectedLevel = index + 1;
        EventManager.SetMission(index + 1);

        // The previous button goes back to Selected true before the new one is set to false.
        // Enabled but unchosen buttons carry true, and the chosen one carries false.
        if (lastButton != null)
        {
            lastButton.Selected = true;
        }

        // The index must be within buttons, or the list indexer throws.
        buttons[index].Selected = false;

        lastButton = buttons[index];

        // Passes the zero-based index, which SetDifficultyUnlockedUI turns back into the mission
        // number for the unlock lookup.
        SetDifficultyUnlockedUI(index);
    }

    private void SetButtonsActive()
    {
        for (var i = 0; i < buttons.Count; i++)
        {
            // Locked buttons only lose interactability; their Selected flag is left unchanged.
            if (i < currentLevel)
            {
                buttons[i].Interactable = true;
                buttons[i].Selected = true;
            }

            else
            {
                buttons[i].Interactable = false;
            }
        }
    }
}
