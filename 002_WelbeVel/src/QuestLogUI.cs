/*
 * Builds and drives a quest log panel. On Awake it spawns one category row per configured
 * QuestCategoryData, a pool of four objective widgets, and two more widgets for the main and story
 * quests. UpdateQuests fills the pool from QuestManager.Quests, and SetQuestCategory moves each
 * filled widget under the first category whose data supports its quest. GetQuestsCount then pushes
 * per-category totals to the rows. Clicks on category toggles go through ExpandCategory, which
 * shows one category at a time and records it in currentCategory, and ForceFitQuestContent
 * rebuilds layout after each change to the hierarchy.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Quests;

public class QuestLogUI : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Pairs a category's data with its spawned row; CategoryType is copied from the data at
    /// creation so GetQuestsCount can branch on it directly.
    /// </summary>
    [Serializable]
    private class QuestCategoryGroup
    {
        public QuestCategoryType CategoryType;
        public QuestCategoryData QuestCategoryData;
        public QuestLogQuestCategory CategoryUI;
    }

    /// <summary>
    /// Array order defines category indices, and categoryGroups keeps the same order, so
    /// QuestCategories[i] and categoryGroups[i] describe the same category; indices 0 and 3 get
    /// special handling in OnQuestCategoryToggle and ExpandCategory.
    /// </summary>
    [SerializeField]
    private QuestCategoryData[] QuestCategories;

    [SerializeField]
    private GameObject QuestCategoryPrefab;

    [SerializeField]
    private GameObject QuestUIPrefab;

    [SerializeField]
    private RectTransform QuestCategoryParent;

    [SerializeField]
    private RectTransform QuestContent;

    [SerializeField]
    private VerticalLayoutGroup CategoryLayoutGroup;

    [SerializeField]
    private ContentSizeFitter CategorySizeFitter;

    [SerializeField]
    private RectTransform MainQuestParentRect;

    [SerializeField]
    private DOTweenAnimation QuestLogTween;

    public Text ReachLevelMainQuestText;

    public GameObject NoQuestsText;

    public GameObject ClosePanel;

    /// <summary>
    /// Replaced in Awake by a pool of four widgets; quests beyond the pool length get no widget.
    /// </summary>
    public QuestObjectiveUI[] questsUI;

    private QuestCategoryGroup[] categoryGroups;

    /// <summary>
    /// Both widgets start under MainQuestParentRect and move only when SetQuestCategory finds a
    /// category for their quest.
    /// </summary>
    private QuestObjectiveUI mainQuestUI;
    private QuestObjectiveUI storyQuest;

    /// <summary>
    /// Index of the expanded category, or -1 when all are folded.
    /// </summary>
    private int currentCategory = -1;
    /// <summary>
    /// True while the log is open; flipped by ToggleQuestLog and cleared by Close.
    /// </summary>
    private bool toggle = false;
    private int lastQuestsCount;

    private Transform _transform;
    public LogUIWindow logWindow;

    /// <summary>
    /// Scratch reference reused by Awake and UpdateQuests; it holds meaning only right after it is
    /// assigned.
    /// </summary>
    private QuestObjectiveUI questObjectiveCache;

    #endregion

    public bool GetToggle() { return toggle; }

    #region Private

    private void Awake()
    {
        _transform = transform;
        QuestManager.Initialise();

        int questCategoryCount = QuestCategories.Length;
        categoryGroups = new QuestCategoryGroup[QuestCategories.Length];
        for (int i = 0; i < questCategoryCount; i++)
        {
            // questGroupCache is the scratch field declared beside ExpandCategory and is
            // overwritten on every pass.
            questGroupCache = new QuestCategoryGroup()
            {
                QuestCategoryData = QuestCategories[i],
                CategoryUI = Instantiate(QuestCategoryPrefab, QuestCategoryParent, false).GetComponent<QuestLogQuestCategory>(),
                CategoryType = QuestCategories[i].CategoryType
            };

            questGroupCache.CategoryUI.SetCategoryData(QuestCategories[i]);
            // The row passes itself back on click, and OnQuestCategoryToggle finds it by reference
            // in categoryGroups; OnDestroy removes this handler.
            questGroupCache.CategoryUI.OnToggleClicked += OnQuestCategoryToggle;

            categoryGroups[i] = questGroupCache;
        }

        questsUI = new QuestObjectiveUI[4];
        for (int i = 0; i < questsUI.Length; i++)
        {
            // Pool widgets start hidden under QuestContent; UpdateQuests activates and moves the
            // ones in use.
            questObjectiveCache = Instantiate(QuestUIPrefab, QuestContent, false).GetComponent<QuestObjectiveUI>();
            questObjectiveCache.Init();
            questObjectiveCache.GameObject.SetActive(false);
            questObjectiveCache.OnAbandoned += OnQuestAbandoned;
            questsUI[i] = questObjectiveCache;
        }

        mainQuestUI = Instantiate(QuestUIPrefab, MainQuestParentRect, false).GetComponent<QuestObjectiveUI>();
        mainQuestUI.Init();
        mainQuestUI.GameObject.SetActive(false);
        // Both extra widgets sit at their parent's origin until they are placed into a category.
        mainQuestUI.Transform.localPosition = Vector3.zero;

        storyQuest = Instantiate(QuestUIPrefab, MainQuestParentRect, false).GetComponent<QuestObjectiveUI>();
        storyQuest.Init();
        storyQuest.GameObject.SetActive(false);
        storyQuest.Transform.localPosition = Vector3.zero;

        // This handler stays for the component's whole lifetime, unlike the hub handlers, which
        // follow enable state.
        EventManager.OnLanguageChanged += UpdateMainQuest;

        // Must run after the loop above, since ForceFitQuestContent walks categoryGroups.
        ForceFitQuestContent();
    }

    private void OnQuestCategoryToggle(QuestLogQuestCategory category)
    {
        int categoryIndex = Array.FindIndex(categoryGroups, x => x.CategoryUI == category);
        if (categoryIndex == -1)
        {
            Debug.LogError("Quest Category not found");
            return;
        }

        // Clicks on category 0 are ignored once the story index has passed the end of the story
        // questline, and clicks on category 3 once the main index has done the same; e.g. with 5
        // main entries and CurrentMainQuestIndex 5, category 3 does not expand.
        if ((categoryIndex == 0 && Account.Instance.CurrentStoryQuestIndex >= Database.Instance.StoryQuestline.StoryQuestLineProperties.Length)
            || (categoryIndex == 3 && Account.Instance.CurrentMainQuestIndex >= Database.Instance.MainQuestline.MainQuestLineProperties.Length))
        {
            return;
        }

        ExpandCategory(categoryIndex);
    }

    private void OnDestroy()
    {
        EventManager.OnLanguageChanged -= UpdateMainQuest;

        int questsUICount = questsUI.Length;
        for (int i = 0; i < questsUICount; i++)
        {
            questsUI[i].OnAbandoned -= OnQuestAbandoned;
        }

        // QuestCategories.Length equals categoryGroups.Length because Awake sized categoryGroups
        // from it.
        int categoryCount = QuestCategories.Length;
        for (int i = 0; i < categoryCount; i++)
        {
            categoryGroups[i].CategoryUI.OnToggleClicked -= OnQuestCategoryToggle;
        }
    }

    private void OnEnable()
    {
        // Hub updates that arrive while disabled are missed; ToggleQuestLog catches up by calling
        // UpdateQuests in full.
        HubEvents.OnInventoryUpated += OnInventoryUpdated;
        HubEvents.OnMainQuestUpdated += UpdateMainQuest;
        HubEvents.OnQuestListUpdated += ToggleNoQuestsText;
        HubEvents.OnStoryQuestUpdated += StoryQuestUpdated;

        MissionMap.MissionMapEvents.OnTutorialDisableAbandonQuest += OnTutorialDisableAbandonQuest;

        ClosePanel.SetActive(false);
    }
    private void OnDisable()
    {
        HubEvents.OnInventoryUpated -= OnInventoryUpdated;
        HubEvents.OnMainQuestUpdated -= UpdateMainQuest;
        HubEvents.OnQuestListUpdated -= ToggleNoQuestsText;
        HubEvents.OnStoryQuestUpdated -= StoryQuestUpdated;

        MissionMap.MissionMapEvents.OnTutorialDisableAbandonQuest -= OnTutorialDisableAbandonQuest;
    }

    private void Start()
    {
        // Start runs after Awake, so the pool and the category rows already exist when the first
        // fill happens.
        UpdateQuests();
    }

    /// <summary>
    /// Reloads the story widget when a StoryQuestData exists; SetQuestCategory runs in any case and
    /// hides the widget if it holds no quest data.
    /// </summary>
    private void StoryQuestUpdated()
    {
        StoryQuestData storyQuest = QuestManager.GetQuest<StoryQuestData>();

        if (storyQuest != null)
        {
            bool showLevel = false;
            if (storyQuest.StoryQuestID == StoryQuestID.LevelUp)
            {
                StoryQuestProperties storyQuestProperties = Database.Instance.StoryQuestline.StoryQuestLineProperties[Account.Instance.CurrentStoryQuestIndex];
                // The level hint stays on while the player's level is at or below the required
                // level. The same rule is repeated for the main quest. This version's
                // QuestObjectiveUI has no level hint, so showLevel is not passed on.
                if (storyQuestProperties.LevelRequired >= Account.Instance.Level)
                {
                    showLevel = true;
                }
            }
            // this. selects the widget field, which the local StoryQuestData of the same name
            // hides.
            this.storyQuest.SetQuest(QuestManager.StoryQuest, false, false, false, false);
        }
        SetQuestCategory(this.storyQuest);
        GetQuestsCount();
    }

    private QuestCategoryGroup questGroupCache;
    /// <summary>
    /// In each category, children of QuestsParentTransform from index 1 to childCount - 2 are
    /// switched, leaving the first and last child alone. Only the requested category is shown, and
    /// only if it is not already current; e.g. with currentCategory 2, a call with 2 hides all of
    /// them. SetArrow sits inside the inner loop, so only categories with at least three children
    /// get their arrow set.
    /// </summary>
    private void ExpandCategory(int categoryIndex)
    {
        if (categoryGroups == null)
        {
            return;
        }

        for (int i = 0; i < categoryGroups.Length; i++)
        {
            questGroupCache = categoryGroups[i];
            int childCount = questGroupCache.CategoryUI.QuestsParentTransform.childCount;
            for (int j = 1; j < (childCount - 1); j++)
            {
                bool setActive = (categoryIndex == i) && (currentCategory != categoryIndex);
                questGroupCache.CategoryUI.QuestsParentTransform.GetChild(j).gameObject.SetActive(setActive);
                questGroupCache.CategoryUI.SetArrow(setActive);
            }
        }

        ForceFitQuestContent();

        // Category 0 opens the story log and 3 the main log; any other index, including -1, clears
        // the log window.
        if (categoryIndex == 0)
        {
            logWindow.ShowLog(LogUIWindow.LogUIQuests.Story, "Main Quest");
        }
        else if (categoryIndex == 3)
        {
            logWindow.ShowLog(LogUIWindow.LogUIQuests.Main, "Side Quest");
        }
        else
        {
            logWindow.ShowLog(LogUIWindow.LogUIQuests.None, String.Empty);
        }


        // Repeating the current index resets it to -1, so a second click on a category folds it.
        currentCategory = (currentCategory == categoryIndex) ? -1 : categoryIndex;
    }

    public void FoldAllCategories()
    {
        ExpandCategory(-1);
    }

    /// <summary>
    /// Fills pool widgets in the order of QuestManager.Quests up to the pool size, then hides the
    /// rest and returns them to QuestContent. E.g. with 2 quests, widgets 0 and 1 move into their
    /// categories and widgets 2 and 3 go back hidden. After that it refreshes the main widget,
    /// counts, the no-quests text, the story widget and the main quest text, and then fixes layout.
    /// </summary>
    private void UpdateQuests()
    {
        int questsCount = QuestManager.TotalQuestsCount;
        lastQuestsCount = questsCount;

        int questIndex = 0;
        int questCount = questsUI.Length;
        foreach (Quest quest in QuestManager.Quests)
        {
            if (questIndex < questCount)
            {
                questObjectiveCache = questsUI[questIndex];
                questObjectiveCache.GameObject.SetActive(true);
                questObjectiveCache.SetQuest(quest, false, false, false, false);
                SetQuestCategory(questObjectiveCache);
                ++questIndex;
            }
        }

        // The bound 4 matches the pool built in Awake, and the questCount check keeps the index
        // inside the array.
        for (; questIndex < 4; ++questIndex)
        {
            if (questIndex < questCount)
            {
                questObjectiveCache = questsUI[questIndex];
                questObjectiveCache.Transform.SetParent(QuestContent);
                questObjectiveCache.GameObject.SetActive(false);
            }
        }

        MainStoryQuestData mainQuest = QuestManager.GetQuest<MainStoryQuestData>();
        if (mainQuest != null)
        {
            bool showLevel = false;
            if (mainQuest.MainQuestID == MainQuestID.LevelUp)
            {
                MainQuestProperties mainQuestProperties = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];
                if (mainQuestProperties.LevelRequired >= Account.Instance.Level)
                {
                    showLevel = true;
                }
            }
            mainQuestUI.SetQuest(QuestManager.MainQuest, false, false, false, false);
            
        }
        // Runs even when no MainStoryQuestData is found, so a widget without quest data is hidden.
        SetQuestCategory(mainQuestUI);

        GetQuestsCount();

        ToggleNoQuestsText();
        StoryQuestUpdated();
        UpdateMainQuest();
        ForceFitQuestContent();
    }

    /// <summary>
    /// The StoryQuests category counts 1 when a story quest exists, and SideQuests counts 1 when a
    /// main quest exists. Every other category counts the entries in QuestManager.Quests that its
    /// data supports, skipping null quests and null data. A quest supported by two categories is
    /// counted in both, though SetQuestCategory places it only in the first.
    /// </summary>
    public void GetQuestsCount()
    {
        int categoryCount = categoryGroups.Length;
        for (int i = 0; i < categoryCount; i++)
        {
            QuestCategoryGroup cat = categoryGroups[i];

            int count = 0;
            if (cat.CategoryType == QuestCategoryType.StoryQuests)
            {
                count = (QuestManager.StoryQuest != null) ? 1 : 0;
            }
            else if (cat.CategoryType == QuestCategoryType.SideQuests)
            {
                count = (QuestManager.MainQuest != null) ? 1 : 0;
            }
            else
            {
                foreach (Quest quest in QuestManager.Quests)
                {
                    if (quest != null && quest.QuestData != null && cat.QuestCategoryData.SupportType(quest.QuestData))
                    {
                        ++count;
                    }
                }
            }


            categoryGroups[i].CategoryUI.SetTotalQuestCount(count);
        }

        // Unity's overloaded bool check is false when the instance is missing or destroyed.
        if(NotificationLogUI.instance)
        {
            NotificationLogUI.instance.UpdateNewCount();
        }
    }

    /// <summary>
    /// The fitter is turned off while canvases update and each row's layout group, then the outer
    /// group, lays out vertically. Re-enabling it and forcing an immediate rebuild of QuestContent
    /// makes sizes reflect widgets that were activated or moved in the same frame.
    /// </summary>
    public void ForceFitQuestContent()
    {
        CategorySizeFitter.enabled = false;
        Canvas.ForceUpdateCanvases();

        int categoryCount = categoryGroups.Length;
        for (int i = 0; i < categoryCount; i++)
        {
            categoryGroups[i].CategoryUI.QuestLayoutGroup.SetLayoutVertical();
        }
        CategoryLayoutGroup.SetLayoutVertical();

        CategorySizeFitter.enabled = true;

        LayoutRebuilder.ForceRebuildLayoutImmediate(QuestContent);
    }

    private void SetQuestCategory(QuestObjectiveUI questUI)
    {
        if (questUI.Quest == null || questUI.Quest.QuestData == null)
        {
            questUI.GameObject.SetActive(false);
            return;
        }

        // The first category whose data supports the quest wins; its colour comes from
        // QuestCategories at the same index.
        int categoryIndex = Array.FindIndex(categoryGroups, x => x.QuestCategoryData.SupportType(questUI.Quest.QuestData));
        if (categoryIndex != -1)
        {
            questGroupCache = categoryGroups[categoryIndex];
            questUI.Transform.SetParent(questGroupCache.CategoryUI.QuestsParentTransform);
            // After SetParent the widget is the last child, so childCount - 2 places it before the
            // former last child; e.g. two existing children plus the widget gives index 1, between
            // them.
            questUI.Transform.SetSiblingIndex(questGroupCache.CategoryUI.QuestsParentTransform.childCount - 2);
            questUI.SetObjectiveCategoryColor(QuestCategories[categoryIndex].CategoryTextColor);
        }
        else
        {
            // This method never reactivates a widget; callers that want it shown activate it
            // themselves.
            questUI.GameObject.SetActive(false);
        }
    }

    private void ToggleNoQuestsText()
    {
        if (NoQuestsText != null)
        {
            NoQuestsText.SetActive(QuestManager.TotalQuestsCount == 0);
        }
        GetQuestsCount();
    }

    /// <summary>
    /// A ReachLevel main quest shows the text with level Amount + 1 while the player's level is
    /// below Amount, and the next-quest text otherwise. E.g. Amount 10 at level 7 shows 11 and
    /// tells the mission map no main quest is available. Other main quests show the widget and hide
    /// the text. With no main quest, the next-quest text is set once the player reaches the next
    /// entry's required level, and the text is hidden after the questline ends.
    /// </summary>
    private void UpdateMainQuest()
    {
        if (QuestManager.MainQuest != null)
        {
            if (QuestManager.MainQuest.QuestData.QuestType == QuestType.ReachLevel)
            {
                if (Account.Instance.Level < QuestManager.MainQuest.QuestData.Amount)
                {
                    // The localised string holds a %{PLAYER_LEVEL} placeholder that is replaced
                    // with the level number.
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Reach Level").Replace("%{PLAYER_LEVEL}", (QuestManager.MainQuest.QuestData.Amount + 1).ToString());
                    MissionMap.MissionMapEvents.NewMainQuestAvailible(false);
                }
                else
                {
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Next Main Quest");
                    MissionMap.MissionMapEvents.NewMainQuestAvailible(true);
                }
                ReachLevelMainQuestText.gameObject.SetActive(true);
            }
            else
            {
                bool showLevel = false;

                MainStoryQuestData mainQuest = QuestManager.GetQuest<MainStoryQuestData>();
                if (mainQuest.MainQuestID == MainQuestID.LevelUp)
                {
                    MainQuestProperties mainQuestProperties = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];
                    if (mainQuestProperties.LevelRequired >= Account.Instance.Level)
                    {
                        showLevel = true;
                    }
                }

                mainQuestUI.SetQuest(QuestManager.MainQuest, false, false, false, false);
                mainQuestUI.GameObject.SetActive(true);
                ReachLevelMainQuestText.gameObject.SetActive(false);
            }
        }
        else
        {
            if (Account.Instance.CurrentMainQuestIndex < Database.Instance.MainQuestline.MainQuestLineProperties.Length)
            {
                MainQuestProperties mainQuest = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];
                if (Account.Instance.Level >= mainQuest.LevelRequired)
                {
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Next Main Quest");
                    MissionMap.MissionMapEvents.NewMainQuestAvailible(true);
                }
            }
            else
            {
                ReachLevelMainQuestText.gameObject.SetActive(false);
            }

            GetQuestsCount();
        }
    }

    /// <summary>
    /// Every open or close first refreshes all quests and folds all categories. Opening plays the
    /// tween forward, shows ClosePanel, refreshes the arrows and registers Close under escape key
    /// 7. Closing plays the tween backwards and unregisters the same key.
    /// </summary>
    public void ToggleQuestLog()
    {
        UpdateQuests();

        toggle = !toggle;

        if (toggle)
        {
            ExpandCategory(-1);
            QuestLogTween.gameObject.SetActive(true);
            QuestLogTween.DOPlayForward();
            ClosePanel.SetActive(true);

            RefreshArrow();

            EscapeHandler.Instance.Register(7, Close);
        }
        else
        {
            ExpandCategory(-1);
            QuestLogTween.DOPlayBackwards();
            ClosePanel.SetActive(false);
            EscapeHandler.Instance.UnRegister(7);
        }
    }
    /// <summary>
    /// Shares the closing path of ToggleQuestLog but also empties the log window, and skips the
    /// quest refresh and the fold.
    /// </summary>
    public void Close()
    {
        EscapeHandler.Instance.UnRegister(7);
        logWindow.EmptyContent();
        toggle = false;
        QuestLogTween.DOPlayBackwards();
        ClosePanel.SetActive(false);
    }

    private void OnInventoryUpdated()
    {
        UpdateQuests();
    }


    /// <summary>
    /// Widgets match quests by position, as in UpdateQuests, so this reaches one widget per quest,
    /// capped at the pool length.
    /// </summary>
    private void OnTutorialDisableAbandonQuest()
    {
        int questIndex = 0;
        foreach (Quest quest in QuestManager.Quests)
        {
            if (questIndex >= questsUI.Length)
            {
                break;
            }
            questsUI[questIndex].TutorialDisableAbandonQuest();
            questIndex++;
        }
        GetQuestsCount();
    }



    /// <summary>
    /// Moving the widget under this component's own transform takes it out of its category before
    /// layout and arrows are refreshed.
    /// </summary>
    private void OnQuestAbandoned(QuestObjectiveUI questObjective)
    {
        questObjective.GameObject.SetActive(false);
        questObjective.Transform.SetParent(_transform);
        ForceFitQuestContent();
        RefreshArrow();
    }

    /// <summary>
    /// Calls ToggleArrow on every category row.
    /// </summary>
    private void RefreshArrow()
    {
        int categoryCount = categoryGroups.Length;
        for (int i = 0; i < categoryCount; i++)
        {
            categoryGroups[i].CategoryUI.ToggleArrow();
        }
    }

    #endregion
}
