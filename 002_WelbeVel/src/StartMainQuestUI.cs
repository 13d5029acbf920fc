/*
 * Shows a pre-battle panel for the current main or story quest and hands off to combat or back
 * out. ShowMainMission and ShowStoryMission each push the panel into MenuManager history, store
 * the current time scale and set it to zero, then fill the title and description from the
 * Database. They switch to the quest view, raise the canvas sort order, wire the Battle button to
 * the matching handler, and register OnEscapeClick with EscapeHandler under 9. A battle click
 * stores a new PlayerData.CurrentEnemy built from the quest's properties, raises OnEngageCombat,
 * and unregisters 9. OnEscapeClick closes the menu, hides the panels, raises OnEscapeCombat and
 * lowers the sort order; OnDisable resets the views and strips Battle listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Quests;

public class StartMainQuestUI : MonoBehaviour
{
    [SerializeField]
    private UIButton EscapeButton;
    [SerializeField]
    private UIButton BattleButton;
    [SerializeField]
    private Text QuestNameText;
    [SerializeField]
    private Text QuestDescriptionText;

    [SerializeField]
    private GameObject MainQuestPanel;

    [SerializeField]
    private GameObject QuestInfo;
    [SerializeField]
    private GameObject CombatInfo;

    /// <summary>
    /// Raised only after PlayerData.CurrentEnemy has been assigned and flagged, so subscribers can
    /// read the enemy being fought.
    /// </summary>
    public EventManager.Event OnEngageCombat;
    public EventManager.Event OnEscapeCombat;
    /// <summary>
    /// Nearest Canvas above this object, found in Awake; if there is none, SetCanvasOrder does
    /// nothing.
    /// </summary>
    Canvas canvas;

    private void Awake()
    {
        // The Escape listener is added once for the object's lifetime, unlike the Battle listener,
        // which each Show method adds.
        EscapeButton.onClick.AddListener(OnEscapeClick);

        // The language subscription lasts from Awake to OnDestroy, so the text is refreshed even
        // while the panel is inactive.
        EventManager.OnLanguageChanged += LanguageChanged;
        canvas = GetComponentInParent<Canvas>();
    }

    private void OnDestroy()
    {
        EventManager.OnLanguageChanged -= LanguageChanged;
    }

    void OnDisable()
    {
        QuestInfo.SetActive(false);
        CombatInfo.SetActive(true);
        // Clears the handler added by ShowMainMission or ShowStoryMission, so the next Show can
        // attach the other handler without both firing on one click.
        BattleButton.onClick.RemoveAllListeners();
    }

    public void ShowMainMission()
    {
        MenuManager.Instance.AddMenusToHistory(MainQuestPanel.transform, "EngageCombatUI");
        // The time scale is stored and frozen before the null check below, so the early-exit path
        // also runs after the freeze and history push.
        MenuManager.Instance.DefaultTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        // With no main quest, the panel closes through the same path as a player escape, raising
        // OnEscapeCombat.
        if (QuestManager.MainQuest == null)
        {
            OnEscapeClick();
            return;
        }

        MainQuestline mq = Singleton<Database>.Instance.MainQuestline;
        MainStoryQuestData data = QuestManager.GetQuest<MainStoryQuestData>();

        // A trailing space is appended here and removed one frame later by ScaleNameBorder, so the
        // label changes twice, e.g. "Title " then "Title".
        QuestNameText.text = mq.GetQuestTitle(data.MainQuestID) + " ";
        StartCoroutine(ScaleNameBorder());

        QuestDescriptionText.text = mq.GetQuestDescription(data.MainQuestID);

        MainQuestPanel.SetActive(true);
        QuestInfo.SetActive(true);
        CombatInfo.SetActive(false);
        SetCanvasOrder(true);
        BattleButton.onClick.AddListener(OnMainQuestBattleClick);
        // Pressing escape now calls OnEscapeClick; both battle handlers unregister the same 9 once
        // combat is engaged.
        Singleton<EscapeHandler>.Instance.Register(9, OnEscapeClick);
    }

    public void ShowStoryMission()
    {
        MenuManager.Instance.AddMenusToHistory(MainQuestPanel.transform, "EngageCombatUI");
        MenuManager.Instance.DefaultTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        if (QuestManager.StoryQuest == null)
        {
            OnEscapeClick();
            return;
        }

        StoryQuestline mq = Singleton<Database>.Instance.StoryQuestline;
        StoryQuestData data = QuestManager.GetQuest<StoryQuestData>();

        QuestNameText.text = mq.GetQuestTitle(data.StoryQuestID) + " ";
        StartCoroutine(ScaleNameBorder());
        QuestDescriptionText.text = mq.GetQuestDescription(data.StoryQuestID);

        MainQuestPanel.SetActive(true);
        QuestInfo.SetActive(true);
        CombatInfo.SetActive(false);
        SetCanvasOrder(true);
        BattleButton.onClick.AddListener(OnStoryBattleClick);
        Singleton<EscapeHandler>.Instance.Register(9, OnEscapeClick);
    }

    /// <summary>
    /// Refreshes only from MainStoryQuestData and returns when there is none; story quest text is
    /// not reloaded here.
    /// </summary>
    void LanguageChanged()
    {
        MainStoryQuestData data = QuestManager.GetQuest<MainStoryQuestData>();

        if (data == null)
        {
            return;
        }

        MainQuestline mq = Singleton<Database>.Instance.MainQuestline;

        QuestNameText.text = mq.GetQuestTitle(data.MainQuestID) + " ";
        QuestDescriptionText.text = mq.GetQuestDescription(data.MainQuestID);
    }
    /// <summary>
    /// Waits one frame, then drops the last character. It relies on the Show methods having
    /// appended a space, since an empty string would make Remove(-1) throw.
    /// </summary>
    IEnumerator ScaleNameBorder()
    {
        yield return null;
        QuestNameText.text = QuestNameText.text.Remove(QuestNameText.text.Length - 1);
    }

    private void OnMainQuestBattleClick()
    {
        // The account's current main quest index selects the enemy definition; the enemy is then
        // flagged as a main quest enemy.
        MainQuestProperties properties = Singleton<Database>.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];

        PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(properties);
        PlayerData.CurrentEnemy.MainQuestEnemy = true;
        if (OnEngageCombat != null)
        {
            OnEngageCombat();
        }
        Singleton<EscapeHandler>.Instance.UnRegister(9, false);
    }

    private void OnStoryBattleClick()
    {
        StoryQuestProperties properties = Singleton<Database>.Instance.StoryQuestline.StoryQuestLineProperties[Account.Instance.CurrentStoryQuestIndex];

        PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(properties);
        PlayerData.CurrentEnemy.StoryQuestEnemy = true;
        if (OnEngageCombat != null)
        {
            OnEngageCombat();
        }
        Singleton<EscapeHandler>.Instance.UnRegister(9, false);
    }

    void OnEscapeClick()
    {
        MenuManager.Instance.CloseMenu("EngageCombatUI");
        MainQuestPanel.SetActive(false);
        QuestInfo.SetActive(false);
        if (OnEscapeCombat != null)
            OnEscapeCombat();
        SetCanvasOrder(false);
    }

    /// <summary>
    /// overrideSorting is forced on in both states: sortingOrder is 5 while the panel is shown and
    /// 0 after it is closed.
    /// </summary>
    private void SetCanvasOrder(bool active)
    {
        if (canvas != null)
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = active ? 5 : 0;
        }
    }
}
