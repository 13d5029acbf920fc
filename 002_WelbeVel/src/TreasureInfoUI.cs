/*
 * Shows a treasure panel with a row of buttons, each in one of three states read from the account:
 * collected, map owned, or locked. On enable it hooks the buttons' click events, refreshes every
 * button's look and selects the first one. Selecting a button switches the detail area to the
 * treasure, map or locked page. The last selection is kept so a language change can redraw the
 * localized texts.
 */
using UnityEngine;
using WelbeVel;
using I2.Loc;
using WelbeVel.UI;
using UnityEngine.UI;
using MissionMap;


public class TreasureInfoUI : MonoBehaviour
{
    [SerializeField] private Image mapImage;
    [SerializeField] private Text treasureTitle;
    [SerializeField] private Text treasureDescription;
    [SerializeField] private Text treasureRewardDescription;

    [SerializeField] private GameObject TreasurePage;
    [SerializeField] private GameObject MapPage;
    [SerializeField] private GameObject LockedPage;

    [SerializeField] private TreasureButton[] treasureButtons;

    [SerializeField] private TreasureSpin treasureSpin;

    /// <summary>
    /// Null until the first selection; while null, language changes do nothing.
    /// </summary>
    private TreasureButton lastTreasureButton;

    #region UNITY_FUNCTIONS
    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so language changes are handled even while
        // the panel is disabled.
        EventManager.OnLanguageChanged += EventManager_OnLanguageChanged;
    }

    void OnDestroy()
    {
        EventManager.OnLanguageChanged -= EventManager_OnLanguageChanged;
    }

    void OnEnable()
    {
        MissionMapEvents.OpenMenu();

        for (int i = 0; i < treasureButtons.Length; i++)
        {
            // Locked and unlocked clicks both go to SetSelectedTreasure, which picks the page from
            // account state rather than from which event fired.
            treasureButtons[i].OnLockedClick += SetSelectedTreasure;
            treasureButtons[i].OnTreasureClick += SetSelectedTreasure;
        }

        SetTreasureButtons();

        // An empty array leaves the previous page state and lastTreasureButton untouched.
        if (treasureButtons.Length > 0 && treasureButtons[0] != null)
        {
            SetSelectedTreasure(treasureButtons[0]);
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < treasureButtons.Length; i++)
        {
            treasureButtons[i].OnLockedClick -= SetSelectedTreasure;
            treasureButtons[i].OnTreasureClick -= SetSelectedTreasure;
        }

        MissionMapEvents.CloseMenu();
    }
    #endregion UNITY_FUNCTIONS

    /// <summary>
    /// Collected takes priority over an active map when an ID is in both lists. Selection
    /// highlights are cleared here and set again by SetSelectedTreasure.
    /// </summary>
    void SetTreasureButtons()
    {
        TreasureButton treasureButton;

        for (int i = 0; i < treasureButtons.Length; i++)
        {
            treasureButton = treasureButtons[i];

            treasureButton.SelectedImage.SetActive(false);

            // FindIndex != -1 serves as a membership test on the account's list of treasure IDs.
            if (Singleton<Account>.Instance.CollectedTreasures.Property.FindIndex(x => x == treasureButton.TreasureID) != -1)
            {
                var treasureQuest = Singleton<Database>.Instance.GetTreasureQuest(treasureButton.TreasureID);
                // Collected treasures show the reward sprite and map-only treasures the map
                // sprite; locked ones keep whatever sprite the image already has.
                treasureButton.TreasureImage.sprite = treasureQuest.TreasureData.RewardSprite;
                treasureButton.MapButton.gameObject.SetActive(true);
                treasureButton.LockedButton.gameObject.SetActive(false);
                treasureButton.TreasureFoundIcon.SetActive(true);
            }
            else if (Singleton<Account>.Instance.ActiveTreasureMaps.Property.FindIndex(x => x == treasureButton.TreasureID) != -1)
            {
                var treasureQuest = Singleton<Database>.Instance.GetTreasureQuest(treasureButton.TreasureID);
                treasureButton.TreasureImage.sprite = treasureQuest.TreasureData.MapSprite;
                treasureButton.MapButton.gameObject.SetActive(true);
                treasureButton.LockedButton.gameObject.SetActive(false);
                treasureButton.TreasureFoundIcon.SetActive(false);
            }
            else
            {
                treasureButton.MapButton.gameObject.SetActive(false);
                treasureButton.LockedButton.gameObject.SetActive(true);
                treasureButton.TreasureFoundIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses the same three-way check as SetTreasureButtons, in the same order, so the page shown
    /// matches the button's state.
    /// </summary>
    void SetSelectedTreasure(TreasureButton treasureButton)
    {
        lastTreasureButton = treasureButton;

        // Clears every highlight before setting the new one, so only one button appears selected.
        for (int i = 0; i < treasureButtons.Length; i++)
        {
            treasureButtons[i].SelectedImage.SetActive(false);
        }

        treasureButton.SelectedImage.SetActive(true);

        if (Singleton<Account>.Instance.CollectedTreasures.Property.FindIndex(x => x == treasureButton.TreasureID) != -1)
        {
            var treasureQuest = Singleton<Database>.Instance.GetTreasureQuest(treasureButton.TreasureID);
            // Keys are built from the treasure name: a name X gives "Treasure/X", "Treasure/X
            // Description" and "Treasure/X Reward Description".
            treasureTitle.text = ScriptLocalization.Get($"Treasure/{treasureQuest.TreasureData.TreasureName}");
            treasureDescription.text = ScriptLocalization.Get($"Treasure/{treasureQuest.TreasureData.TreasureName} Description");
            treasureRewardDescription.text = ScriptLocalization.Get($"Treasure/{treasureQuest.TreasureData.TreasureName} Reward Description");

            treasureSpin.SetTreasure(treasureButton.TreasureID);

            treasureSpin.gameObject.SetActive(true);
            treasureButton.TreasureFoundIcon.SetActive(true);
            TreasurePage.SetActive(true);
            MapPage.SetActive(false);
            LockedPage.SetActive(false);
        }
        else if (Singleton<Account>.Instance.ActiveTreasureMaps.Property.FindIndex(x => x == treasureButton.TreasureID) != -1)
        {
            var treasureQuest = Singleton<Database>.Instance.GetTreasureQuest(treasureButton.TreasureID);
            mapImage.sprite = treasureQuest.TreasureData.MapSprite;

            treasureButton.TreasureFoundIcon.SetActive(false);
            treasureSpin.gameObject.SetActive(false);
            TreasurePage.SetActive(false);
            MapPage.SetActive(true);
            LockedPage.SetActive(false);
        }
        else
        {
            treasureButton.TreasureFoundIcon.SetActive(false);
            treasureSpin.gameObject.SetActive(false);
            TreasurePage.SetActive(false);
            MapPage.SetActive(false);
            LockedPage.SetActive(true);
        }
    }

    /// <summary>
    /// Running the selection again re-fetches the localized strings in the new language.
    /// </summary>
    void EventManager_OnLanguageChanged()
    {
        if (lastTreasureButton != null)
        {
            SetSelectedTreasure(lastTreasureButton);
        }
    }
}
