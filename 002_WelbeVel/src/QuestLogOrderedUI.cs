/*
 * Drives the quest log panel. Awake builds a pool of four slot views once, plus one dedicated slot
 * for the main quest. UpdateQuests fills the pool slots from the quest manager's active quests in
 * order. OrderQuestsOnType then moves each slot under the main, faction, story or treasure
 * container according to its quest data. When the main quest is a level goal, a text line is shown
 * instead of refreshing the dedicated slot. Hub events for inventory, main quest and quest list
 * changes keep the panel current while it is enabled. Opening and closing play a tween forward or
 * backward and register the close action with the escape handler.
 */
using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.Quests;
using WelbeVel.Pirates.Enums;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using WelbeVel.Hub;
using MissionMap;

public class QuestLogOrderedUI : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated five times in Awake; every copy needs a QuestObjectiveUI component for
    /// the slots to work.
    /// </summary>
    [SerializeField]
    GameObject QuestUIPrefab;
    /// <summary>
    /// Holding parent for the pool slots; a slot whose quest matches no category is moved back
    /// here.
    /// </summary>
    [SerializeField]
    RectTransform SpawnQuestParentRect;
    [SerializeField]
    RectTransform MainQuestContent;
    [SerializeField]
    RectTransform FactionQuestContent;
    [SerializeField]
    RectTransform StoryQuestContent;
    [SerializeField]
    RectTransform TresureQuestContent;
    /// <summary>
    /// The panel tween is played forward to open and backward to close, and its GameObject is
    /// activated before playing forward.
    /// </summary>
    [SerializeField]
    DOTweenAnimation QuestLogTween;
    public Text ReachLevelMainQuestText;
    public GameObject NoQuestsText, ClosePanel;

    /// <summary>
    /// Fixed pool of four slots reused for the active quest list; quests beyond the fourth get no
    /// slot.
    /// </summary>
    QuestObjectiveUI[] questsUI;
    /// <summary>
    /// Dedicated slot for QuestManager.MainQuest, placed under MainQuestContent in Awake and kept
    /// apart from the pool.
    /// </summary>
    QuestObjectiveUI mainQuestUI;
    /// <summary>
    /// Open state of the log, flipped by ToggleQuestLog and reset to false by Close.
    /// </summary>
    bool toggle;

    /// <summary>
    /// The per-category slot lists are rebuilt from scratch each time OrderQuestsOnType runs.
    /// </summary>
    List<QuestObjectiveUI> mainQuests = new List<QuestObjectiveUI>();
    List<QuestObjectiveUI> factionQuests = new List<QuestObjectiveUI>();
    List<QuestObjectiveUI> storyQuests = new List<QuestObjectiveUI>();
    List<QuestObjectiveUI> TresureQuests = new List<QuestObjectiveUI>();


    void Awake()
    {
        // Runs before any slot is built; Start and every later update read QuestManager state.
        QuestManager.Initialise();

        questsUI = new QuestObjectiveUI[4];

        for (int i = 0; i < questsUI.Length; i++)
        {
            // Passing false places each copy using the prefab's local layout values under the new
            // parent. The slots start hidden until UpdateQuests assigns quests.
            questsUI[i] = Instantiate(QuestUIPrefab, SpawnQuestParentRect, false).GetComponent<QuestObjectiveUI>();
            questsUI[i].gameObject.SetActive(false);
        }

        //Initiailly this Quest UI has mainquest as the head content and active
        mainQuestUI = Instantiate(QuestUIPrefab, MainQuestContent, false).GetComponent<QuestObjectiveUI>();
        mainQuestUI.gameObject.SetActive(false);
        mainQuestUI.transform.localPosition = Vector3.zero;

        // Subscribed in Awake and removed in OnDestroy, so language changes refresh the main quest
        // text even while the panel is disabled. The hub events below follow the enable state
        // instead.
        EventManager.OnLanguageChanged += UpdateMainQuest;
    }

    void OnDestroy()
    {
        EventManager.OnLanguageChanged -= UpdateMainQuest;
    }

    void OnEnable()
    {
        HubEvents.OnInventoryUpated += OnInventoryUpdated;
        HubEvents.OnMainQuestUpdated += UpdateMainQuest;
        HubEvents.OnQuestListUpdated += ToggleNoQuestsText;

        MissionMapEvents.OnTutorialDisableAbandonQuest += OnTutorialDisableAbandonQuest;
        // The close overlay is hidden each time the component is enabled.
        ClosePanel.SetActive(false);
    }

    void OnDisable()
    {
        HubEvents.OnInventoryUpated -= OnInventoryUpdated;
        HubEvents.OnMainQuestUpdated -= UpdateMainQuest;
        HubEvents.OnQuestListUpdated -= ToggleNoQuestsText;

        MissionMapEvents.OnTutorialDisableAbandonQuest -= OnTutorialDisableAbandonQuest;
    }

    void Start()
    {
        UpdateQuests();
        // Sorts each slot into the container of the quest it currently shows.
        OrderQuestsOnType();
    }

    void OrderQuestsOnType()
    {
        // Lists are cleared first so repeated calls do not gather duplicate entries.
        mainQuests.Clear();
        factionQuests.Clear();
        storyQuests.Clear();
        TresureQuests.Clear();


        // The main quest slot is listed first whatever its quest. It is not reparented here
        // because Awake already placed it.
        if (mainQuestUI != null) {
            mainQuests.Add(mainQuestUI);
       }
        // Each pool slot goes to the first test it matches, so test order decides overlaps: a
        // story quest whose faction is not None lands in the faction container, not the story one.
        // Every slot is checked, hidden or not.
        for (int i = 0; i < questsUI.Length; i++)
        {
            if (questsUI[i].Quest != null)
            {
                // as yields null for any QuestData that is not a MainStoryQuestData, so this test
                // is a type check.
                if (questsUI[i].Quest.QuestData as MainStoryQuestData != null)
                {
                    mainQuests.Add(questsUI[i]);
                    questsUI[i].transform.parent = MainQuestContent;
                }

                else if (questsUI[i].Quest.QuestData.FactionType != Factions.None)
                {
                    factionQuests.Add(questsUI[i]);
                    questsUI[i].transform.parent = FactionQuestContent;
                }
                else if (questsUI[i].Quest.QuestData as StoryQuestData != null)
                {


                    storyQuests.Add(questsUI[i]);
                    questsUI[i].transform.parent = StoryQuestContent;


                }
                else if (questsUI[i].Quest.QuestData.LocationID == LocationID.Treasure_Treasure)
                {
                    TresureQuests.Add(questsUI[i]);
                    questsUI[i].transform.parent = TresureQuestContent;
                }
                else
                {
                    // A quest matching no category goes back to the holding parent and is added to
                    // none of the lists.
                    questsUI[i].transform.parent = SpawnQuestParentRect;
                }
            }
            else
            {
                Debug.Log("Quest is null");
            }
        }
    }

    void UpdateQuests()
    {
        var totalQuestCount = QuestManager.TotalQuestsCount;


        int i = 0;
        // Slots are filled in the manager's enumeration order, and i only advances while a slot is
        // free. With six quests, all six are enumerated but only slots 0 to 3 are filled.
        foreach (Quest q in QuestManager.Quests)
        {
            if (i < questsUI.Length)
            {
                questsUI[i].gameObject.SetActive(true);
                questsUI[i].SetQuest(q, false, false, false, false, LocationID.None);
                i++;
            }
        }

        // Hides the slots after the last filled one; with two quests, slots 2 and 3 are hidden.
        // The bound of 4 matches the pool size set in Awake.
        for (; i < 4; i++)
        {
            if (i < questsUI.Length)
            {
                questsUI[i].gameObject.SetActive(false);
            }
        }
        // Sorting, the empty-list text and the main quest refresh run after every fill so the
        // containers match the new assignments.
        OrderQuestsOnType();
        ToggleNoQuestsText();

        UpdateMainQuest();
    }

    void ToggleNoQuestsText()
    {
        // Shown only when the manager reports zero quests in total.
        NoQuestsText.SetActive(QuestManager.TotalQuestsCount == 0);
    }

    void UpdateMainQuest()
    {
        if (QuestManager.MainQuest != null)
        {
            // A level-goal main quest is shown as a text line rather than through mainQuestUI, and
            // the map is told whether a new main quest can be started.
            if (QuestManager.MainQuest.QuestData.QuestType == QuestType.ReachLevel)
            {
                // Until the account level reaches Amount, the text shows Amount plus one as the
                // target and reports no new quest; for example, Amount 10 at level 7 shows 11. At
                // level 10 or more, the next-quest text is shown and a quest is reported as
                // available.
                if (Account.Instance.Level < QuestManager.MainQuest.QuestData.Amount)
                {
                    //Target Text
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Reach Level").Replace("%{PLAYER_LEVEL}", (QuestManager.MainQuest.QuestData.Amount + 1).ToString());
                    MissionMapEvents.NewMainQuestAvailible(false);
                }
                else
                {
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Next Main Quest");
                    MissionMapEvents.NewMainQuestAvailible(true);
                }
                ReachLevelMainQuestText.gameObject.SetActive(true);
            }
            else
            {
                // Any other main quest type is bound to the dedicated slot, and the level text is
                // hidden.
                mainQuestUI.SetQuest(QuestManager.MainQuest, false, false, false, false, LocationID.None);
                mainQuestUI.gameObject.SetActive(true);

                ReachLevelMainQuestText.gameObject.SetActive(false);
            }
        }
        else
        {
            //Check if next store quest threshold has been met to enable text
            if (Account.Instance.CurrentMainQuestIndex < Database.Instance.MainQuestline.MainQuestLineProperties.Length)
            {
                // CurrentMainQuestIndex is bounds-checked above before it indexes the quest line;
                // past the end, the level text is hidden instead.
                MainQuestProperties mainQuestProperties = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];
                // Text and map notice change only once the account level meets the next entry's
                // requirement. Below it, the text and its visibility are left as they were.
                if (Account.Instance.Level >= mainQuestProperties.LevelRequired)
                {
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Next Main Quest");
                    MissionMapEvents.NewMainQuestAvailible(true);
                }
            }
            else
                ReachLevelMainQuestText.gameObject.SetActive(false);

        }
    }

    public void ToggleQuestLog()
    {
        // The slots are refilled on every toggle, whether opening or closing, so the log shows
        // current quests when it opens.
        UpdateQuests();
        toggle = !toggle;
        if (toggle)
        {
            QuestLogTween.gameObject.SetActive(true);
            QuestLogTween.DOPlayForward();
            ClosePanel.SetActive(true);
            // Registers Close under key 7 with the escape handler; both the closing branch and
            // Close unregister the same key.
            Singleton<EscapeHandler>.Instance.Register(7, Close);
        }
        else
        {
            QuestLogTween.DOPlayBackwards();
            ClosePanel.SetActive(false);
            Singleton<EscapeHandler>.Instance.UnRegister(7, false);
        }
    }

    public void Close()
    {
        // Resetting toggle makes the next ToggleQuestLog call open the log again.
        Singleton<EscapeHandler>.Instance.UnRegister(7, false);
        toggle = false;
        QuestLogTween.DOPlayBackwards();
        ClosePanel.SetActive(false);
    }

    private void OnInventoryUpdated()
    {
        UpdateQuests();
    }

    void OnTutorialDisableAbandonQuest()
    {
        int i = 0;
        // Indexes slots once per quest, up to the last slot.
        foreach (Quest q in QuestManager.Quests)
        {
            if (i >= questsUI.Length)
            {
                break;
            }
            // Slot i receives the call for the i-th quest in the enumeration, the same pairing
            // UpdateQuests uses when filling slots.
            questsUI[i].TutorialDisableAbandonQuest();
            i++;
        }
    }
}
