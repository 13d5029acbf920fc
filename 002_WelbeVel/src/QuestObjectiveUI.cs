/*
 * Displays one quest as a UI row with its icons, reward amount, localised objective text, progress
 * bar and the accept, abandon and turn-in controls. SetQuest fills the row for a quest the player
 * already holds, and SetReceivableQuest fills it for a quest on offer. Both end in UpdateQuest,
 * which works out progress from quest data or inventory counts and turns on the completion and
 * inventory-full markers. While subscribed, the quest's OnAmountUpdated event re-runs UpdateQuest
 * and OnQuestRemoved hides the row; OnEnable and OnDisable restore and drop that link. Claim,
 * AcceptQuest and OnConfirmAbandonQuest pass the quest to QuestManager and raise OnClaim, OnAccept
 * or OnAbandoned for the owning list.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using WelbeVel;
using WelbeVel.Quests;
using WelbeVel.UI;
using WelbeVel.Utility;
using WelbeVel.TimeTools;

public class QuestObjectiveUI : MonoBehaviour
{
    [SerializeField]
    Image rewardIcon;
    [SerializeField]
    Image objectiveIcon;
    [SerializeField]
    Image questIcon;
    [SerializeField]
    Text rewardAmountText;
    [SerializeField]
    Text questProgressText;
    [SerializeField]
    Text questObjectiveText;
    [SerializeField]
    UIButton questObjectiveButton;
    [SerializeField]
    Text settlementText;
    [SerializeField]
    GameObject questProgressBarGroup;
    [SerializeField]
    Image questProgressBar;
    /// <summary>
    /// Progress bar tint while the current amount is below the target; UpdateQuest switches to
    /// questProgressCompleteColor once the target is reached.
    /// </summary>
    [SerializeField]
    Color questProgressColor;
    [SerializeField]
    Color questProgressCompleteColor;

    //The gameobject to show if the player's inventory is full and they cannot receive more reward
    [SerializeField]
    GameObject[] inventoryFullUI;
    //game object that cannot accept any quests as its full
    [SerializeField]
    GameObject questLogFull;

    /// <summary>
    /// Turned on by setup when the reward is non-zero, and turned off by UpdateQuest whenever the
    /// quest data shows the turn-in button, so the two never show together after an update.
    /// </summary>
    [SerializeField]
    GameObject questClaimBackGround;
    //Is the quest complete? activate to signify e.g. a tick
    [SerializeField]
    GameObject[] questCompleteUI;
    //Game Object that shows panel to ask player if they would like to abandon quest
    [SerializeField]
    UIButton abandonQuestButton;
    //panel which holds buttons to abandon quest or to cancel
    [SerializeField]
    public GameObject abandonQuestPanel;
    //The UI object used to confirm that a player is certain that they wish to accept the quest
    [SerializeField]
    GameObject acceptQuestPanel;
    //Button to confirm abandoning quest
    [SerializeField]
    UIButton confirmAbandonButton;
    //Button to cancel abandoning quest
    [SerializeField]
    UIButton cancelAbandonButton;
    //Button to claim rewards for the completed quest
    [SerializeField]
    UIButton TurnInButton;
    [SerializeField]
    GameObject TurnInButtonBackGround;
    //Button to signify that player wants to take on this quest
    [SerializeField]
    UIButton acceptQuestButton;

    /// <summary>
    /// Fetched from abandonQuestPanel by either SetQuest overload; OnToggleAbandonQuestPanel needs
    /// one of them to have run first.
    /// </summary>
    DOTweenAnimation abandonQuestTween;
    /// <summary>
    /// Open state of the abandon panel, flipped by OnToggleAbandonQuestPanel and set back to false
    /// on setup and on confirming.
    /// </summary>
    bool abandonPanelActive;

    bool actived = false;

    /// <summary>
    /// Cleared by ResetQuest after a claim, an accept or a removal, so most handlers check it for
    /// null first.
    /// </summary>
    Quest quest;
    public Quest Quest => quest;

    /// <summary>
    /// Keeps the last quest shown after quest has been cleared; SetQuest, SetReceivableQuest and
    /// QuestComplete all write it.
    /// </summary>
    public Quest OldQuest;
    /// <summary>
    /// When false, UpdateQuest returns before showing the completion markers.
    /// </summary>
    bool claimable;
    /// <summary>
    /// True for a quest on offer (SetReceivableQuest) and false for a held quest (SetQuest).
    /// </summary>
    bool receivable;

    /// <summary>
    /// questDisplay and questRewardsDisplay show opposite to questWaitTimer; SetTimerActive and
    /// SetTimerUnActive switch between the two.
    /// </summary>
    public Text timerDisplay;
    public GameObject questDisplay;
    public GameObject questWaitTimer;
    public GameObject questRewardsDisplay;

    /// <summary>
    /// Raised by Claim before the quest is handed to QuestManager.
    /// </summary>
    public EventManager.Event OnClaim;
    public EventManager.GenericDelegate<QuestObjectiveUI> OnAccept;

    /// <summary>
    /// Raised after an abandon is confirmed, even when no quest was set.
    /// </summary>
    public Action<QuestObjectiveUI> OnAbandoned;
    public Action<QuestObjectiveUI> OnTimerGoing;

    /// <summary>
    /// Cached in Init so callers can use these without going through the component lookups.
    /// </summary>
    public Transform Transform { get; private set; }
    public GameObject GameObject { get; private set; }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Public so the cache can be filled before Awake has run; calling it again only reassigns the
    /// same references.
    /// </summary>
    public void Init()
    {
        Transform = transform;
        GameObject = gameObject;
    }

    /// <summary>
    /// Shows the gap between the local clock and ProtectedTime's UTC as a 12-hour reading: a 14h 5m
    /// gap gives 14 % 12 = 2 and 14 / 12 = 1, so "2:05 PM".
    /// </summary>
    void Start()
    {
        System.TimeSpan ts = DateTime.Now.Subtract(ProtectedTime.GetUTCTime());

        timerDisplay.text = string.Format("{0:0}:{1:00} {2}", ts.Hours % 12, ts.Minutes, Mathf.FloorToInt(ts.Hours / 12) > 0 ? "PM" : "AM");
    }

    /// <summary>
    /// A quest set while the row was disabled, or dropped by OnDisable, is subscribed again here.
    /// </summary>
    private void OnEnable()
    {
        if (!subscribed && quest != null)
        {
            SubscribeToQuest();
        }
        // These hub and language handlers are added on each enable and removed in OnDisable, so an
        // inactive row never reacts and handlers never stack.
        HubEvents.OnQuestListUpdated += ToggleQuestLogFullMessage;
        EventManager.OnLanguageChanged += OnLanguageChanged;
        // Refreshes the description at once in case the language changed while the row was
        // disabled.
        OnLanguageChanged();

        ToggleQuestLogFullMessage();

        // Added on every enable and removed on every disable, so the button never holds two copies
        // of the handler.
        acceptQuestButton.onClick.AddListener(OnAcceptQuestButton);
    }

    private void OnDisable()
    {
        if (subscribed && quest != null)
        {
            UnsubscribeQuest();
        }
        HubEvents.OnQuestListUpdated -= ToggleQuestLogFullMessage;
        EventManager.OnLanguageChanged -= OnLanguageChanged;
        acceptQuestButton.onClick.RemoveListener(OnAcceptQuestButton);
    }

    /// <summary>
    /// The confirm panel opens only when the quest log count is not four, the same count
    /// ToggleQuestLogFullMessage treats as full.
    /// </summary>
    protected void OnAcceptQuestButton()
    {
        if (QuestManager.Quests.Count != 4)
        {
            acceptQuestPanel.SetActive(true);
        }
    }

    /// <summary>
    /// With no quest or an already claimed reward, the row only clears its state and its
    /// subscription flag, and nothing is claimed.
    /// </summary>
    public void Claim()
    {
        if (quest == null || quest.RewardClaimed)
        {
            ResetQuest();
            UnsubscribeQuest();
            return;
        }
        // Listeners run before QuestManager.ClaimQuest, so they still see the unclaimed quest.
        if (OnClaim != null) OnClaim();
        EventManager.PlayQuestCompleteEffect(gameObject.GetComponent<RectTransform>());
        // The row's world position goes to the claim, with no location.
        QuestManager.ClaimQuest(quest, transform.position, LocationID.None);
        ResetQuest();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The row clears itself and raises OnAccept only when CreateQuest returns a quest; a null
    /// result leaves everything as it was.
    /// </summary>
    public void AcceptQuest()
    {
        if (quest != null)
        {
            if (QuestManager.CreateQuest(quest) != null)
            {
                ResetQuest();
                if (OnAccept != null)
                {
                    OnAccept(this);
                }
            }
        }
    }

    public void ResetQuest()
    {
        quest = null;
    }

    /// <summary>
    /// True while UpdateQuest and QuestComplete are attached to the current quest's events; it is
    /// not tied to a particular quest.
    /// </summary>
    bool subscribed = false;
    /// <summary>
    /// Set by TutorialDisableAbandonQuest and never cleared here, so later SetQuest calls keep the
    /// abandon button hidden and unwired.
    /// </summary>
    bool tutorialQuest;
    /// <summary>
    /// Limits only whether questLogFull is shown; shouldShowQuestLogFull still records the real
    /// state.
    /// </summary>
    bool canShowQuestIsFull = true;

    /// <summary>
    /// Whether the log holds four quests, whatever canShowQuestIsFull says; used to hide the
    /// inventory-full markers behind the log-full message.
    /// </summary>
    bool shouldShowQuestLogFull = false;
    /// <summary>
    /// Fills the row for a held quest. The accept button is hidden, the abandon controls are
    /// rewired, the row subscribes to the quest and the icons and texts are filled. Full-log state
    /// is refreshed before UpdateQuest so the inventory-full markers read a current
    /// shouldShowQuestLogFull.
    /// </summary>
    public void SetQuest(Quest _quest, bool _claimable, bool isHQ, bool hideLocationText, bool showQuestIsFull, LocationID location = LocationID.None)
    {
        canShowQuestIsFull = showQuestIsFull;
        receivable = false;
        quest = _quest;
        OldQuest = quest;
        claimable = _claimable;
        _location = location;

        if(acceptQuestButton != null)
        {
            acceptQuestButton.gameObject.SetActive(false);
        }

        // The location line is touched only when the text exists and the quest has data;
        // hideLocationText hides it but still fills the text.
        if (settlementText != null && _quest.QuestData != null)
        {
            settlementText.gameObject.SetActive(!hideLocationText);
            settlementText.text = _quest.QuestData.GetLocationText();
        }

        // Tutorial rows never show the abandon button; other rows follow the quest data's
        // ShowAbandonQuestButton.
        abandonQuestButton.gameObject.SetActive(!tutorialQuest ? _quest.QuestData.ShowAbandonQuestButton : false);
        abandonQuestTween = abandonQuestPanel.GetComponent<DOTweenAnimation>();
        abandonQuestPanel.SetActive(false);
        // Listeners are cleared before adding so repeated SetQuest calls on a reused row don't
        // stack handlers.
        confirmAbandonButton.onClick.RemoveAllListeners();
        confirmAbandonButton.onClick.AddListener(OnConfirmAbandonQuest);
        cancelAbandonButton.onClick.RemoveAllListeners();
        cancelAbandonButton.onClick.AddListener(OnToggleAbandonQuestPanel);
        abandonPanelActive = false;

        if (!subscribed)
        {
            SubscribeToQuest();
        }

        abandonQuestButton.onClick.RemoveAllListeners();
        if (!tutorialQuest)
        {
            abandonQuestButton.onClick.AddListener(OnToggleAbandonQuestPanel);
        }

        rewardIcon.sprite = Database.Instance.GetItem(quest.QuestData.RewardType).Icon;

        if (questIcon != null)
        {
            // Main story quests, those with a MainQuestID other than None, get the variant quest
            // icon.
            var mainStoryQuestData = quest.QuestData as MainStoryQuestData;
            MainQuestID mainQuestID = mainStoryQuestData != null ? mainStoryQuestData.MainQuestID : MainQuestID.None;
            questIcon.sprite = Database.Instance.GetQuestIcon(quest.QuestData.QuestType, mainQuestID != MainQuestID.None);
        }

        // Kill shows the faction icon. Collect and Deliver show the item icon only when an item
        // type is set. Location and level goals show none. Custom uses the data's own icon and
        // hides it when that is null.
        switch (quest.QuestData.QuestType)
        {
            case QuestType.Kill:
                objectiveIcon.gameObject.SetActive(true);
                objectiveIcon.sprite = Database.Instance.GetFaction(quest.QuestData.FactionType).Icon;
                break;
            case QuestType.Collect:
                objectiveIcon.gameObject.SetActive(quest.QuestData.ItemType != ItemType.None);
                objectiveIcon.sprite = Database.Instance.GetItem(quest.QuestData.ItemType).Icon;
                break;
            case QuestType.Deliver:
                objectiveIcon.gameObject.SetActive(quest.QuestData.ItemType != ItemType.None);
                objectiveIcon.sprite = Database.Instance.GetItem(quest.QuestData.ItemType).Icon;
                break;
            case QuestType.ReachLocation:
                objectiveIcon.gameObject.SetActive(false);
                break;
            case QuestType.ReachLevel:
                objectiveIcon.gameObject.SetActive(false);
                break;
            case QuestType.Custom:
                objectiveIcon.sprite = quest.QuestData.ObjectiveIcon;
                objectiveIcon.gameObject.SetActive(quest.QuestData.ObjectiveIcon != null);
                break;
        }

        bool doublePowerUpIsActive = PowerUpsManager.Instance.HasActivePowerUp(PowerUpType.DoubleResources);
        // The reward is cast to long before doubling for the DoubleResources power-up, so a reward
        // of 50 with the power-up reads "x100".
        rewardAmountText.text = "x" + (((long)quest.QuestData.Reward) * (doublePowerUpIsActive ? 2 : 1)).ToString();

        questClaimBackGround.SetActive(quest.QuestData.Reward != 0);

        questObjectiveText.text = quest.GetLocalisedDescription();
                
        // Every marker is reset here; UpdateQuest turns back on the ones that apply.
        for (int i = 0; i < inventoryFullUI.Length; i++) { inventoryFullUI[i].SetActive(false); }
        for (int i = 0; i < questCompleteUI.Length; i++) { questCompleteUI[i].SetActive(false); }

        ToggleQuestLogFullMessage();

        gameObject.SetActive(true);
        UpdateQuest();
    }

    public void SetObjectiveCategoryColor(Color categoryColor)
    {
        questObjectiveText.color = categoryColor;
    }

    /// <summary>
    /// Runs on setup, on enable and on each HubEvents.OnQuestListUpdated; the log counts as full
    /// only at exactly four quests.
    /// </summary>
    private void ToggleQuestLogFullMessage()
    {
        bool shouldActive = false;
        if (QuestManager.Quests.Count == 4)
        {
            shouldActive = true;
        }
        questLogFull.SetActive(shouldActive && canShowQuestIsFull);
        shouldShowQuestLogFull = shouldActive;
    }

    /// <summary>
    /// Also clears any abandon listener already added, because setup skips adding one once
    /// tutorialQuest is set.
    /// </summary>
    public void TutorialDisableAbandonQuest()
    {
        tutorialQuest = true;
        abandonQuestButton.onClick.RemoveAllListeners();
        abandonQuestButton.gameObject.SetActive(false);
    }

    public void SetReceivableQuest(bool isSettlement, bool isDaily)
    {
        // Generates an Easy quest with no faction and no location, then fills the row with it.
        SetReceivableQuest(QuestGenerator.GenerateQuest(isSettlement, isDaily, WelbeVel.Pirates.Enums.Factions.None, LocationID.None, Difficulty.Easy), isSettlement, isDaily);
    }

    /// <summary>
    /// Fills the row for a quest on offer. Unlike SetQuest, it does not call SubscribeToQuest or
    /// touch the location text, and it always hides the abandon button. The accept button is shown
    /// last, after UpdateQuest.
    /// </summary>
    public void SetReceivableQuest(Quest _quest, bool isSettlement, bool isDaily)
    {
        receivable = true;
        quest = _quest;
        OldQuest = quest;
        claimable = false;

        // Closes any open confirm panel; OnAcceptQuestButton opens it again.
        acceptQuestPanel.SetActive(false);

        abandonQuestButton.gameObject.SetActive(false);
        abandonQuestButton.onClick.RemoveAllListeners();

        rewardIcon.sprite = Database.Instance.GetItem(quest.QuestData.RewardType).Icon;

        if (questIcon != null)
        {
            var mainStoryQuestData = quest.QuestData as MainStoryQuestData;
            MainQuestID mainQuestID = mainStoryQuestData != null ? mainStoryQuestData.MainQuestID : MainQuestID.None;
            questIcon.sprite = Database.Instance.GetQuestIcon(quest.QuestData.QuestType, mainQuestID != MainQuestID.None);
        }

        // Same icon choice as SetQuest, but this switch has no Custom case.
        switch (quest.QuestData.QuestType)
        {
            case QuestType.Kill:
                objectiveIcon.gameObject.SetActive(true);
                objectiveIcon.sprite = Database.Instance.GetFaction(quest.QuestData.FactionType).Icon;
                break;
            case QuestType.Collect:
                objectiveIcon.gameObject.SetActive(quest.QuestData.ItemType != ItemType.None);
                objectiveIcon.sprite = Database.Instance.GetItem(quest.QuestData.ItemType).Icon;
                break;
            case QuestType.Deliver:
                objectiveIcon.gameObject.SetActive(quest.QuestData.ItemType != ItemType.None);
                objectiveIcon.sprite = Database.Instance.GetItem(quest.QuestData.ItemType).Icon;
                break;
            case QuestType.ReachLocation:
                objectiveIcon.gameObject.SetActive(false);
                break;
            case QuestType.ReachLevel:
                objectiveIcon.gameObject.SetActive(false);
                break;
        }

        bool doublePowerUpIsActive = PowerUpsManager.Instance.HasActivePowerUp(PowerUpType.DoubleResources);
        rewardAmountText.text = "x" + (((long)quest.QuestData.Reward) * (doublePowerUpIsActive ? 2 : 1)).ToString();

        questClaimBackGround.SetActive(quest.QuestData.Reward != 0);

        questObjectiveText.text = quest.GetLocalisedDescription();
        for (int i = 0; i < inventoryFullUI.Length; i++) { inventoryFullUI[i].SetActive(false); }
        for (int i = 0; i < questCompleteUI.Length; i++) { questCompleteUI[i].SetActive(false); }

        gameObject.SetActive(true);
        ToggleQuestLogFullMessage();
        
        UpdateQuest();
        acceptQuestButton.gameObject.SetActive(true);
    }
    LocationID _location;
    /// <summary>
    /// First asks the quest data to update for the stored location, then works out the current
    /// amount by quest type. Collect counts the hub inventory and Deliver counts the ship
    /// inventory; Kill, ReachLevel and Custom read CurrentAmount.
    /// </summary>
    private void UpdateQuest()
    {
        quest.QuestData.UpdateQuest(_location);

        // A destroyed component compares equal to null in Unity, which is the case when a quest
        // event still fires for a destroyed row; the handler then detaches itself.
        if (this == null || questProgressBar == null || questProgressBar.gameObject == null)
        {
            Debug.LogError("A gameobject is missing it's probably because this hasn't unsubscribed yet ");
            UnsubscribeQuest();
            return;
        }
        int currentAmount = 0;
        switch (quest.QuestData.QuestType)
        {
            case QuestType.Kill:
            case QuestType.ReachLevel:
            case QuestType.Custom:
                currentAmount = (int)quest.QuestData.CurrentAmount;
                break;
            case QuestType.Collect:
                currentAmount = Account.Instance.GetItemCount(InventoryType.HubInventory, quest.QuestData.ItemType);
                break;
            case QuestType.Deliver:
                currentAmount = Account.Instance.GetItemCount(InventoryType.ShipInventory, quest.QuestData.ItemType);
                // The objective button is cleared on every update and points the camera at the
                // delivery location only once enough items are carried.
                if (questObjectiveButton != null)
                {
                    questObjectiveButton.onClick.RemoveAllListeners();
                    if (currentAmount >= quest.QuestData.Amount)
                    {
                        questObjectiveButton.onClick.AddListener(SetCameraTarget);
                    }
                }
                break;
            // ReachLocation keeps an amount of 0, so it reaches the completion branch only if its
            // target Amount is 0 or below.
            case QuestType.ReachLocation:
                break;
        }

        questProgressText.gameObject.SetActive(quest.QuestData.ShowProgressBar);
        questProgressBarGroup.SetActive(quest.QuestData.ShowProgressBar);
        if (quest.QuestData.ShowProgressBar)
        {
            questProgressText.text = currentAmount.ToString() + "/" + quest.QuestData.Amount.ToString();
            questProgressBar.gameObject.SetActive(true);
            // Clamped to the 0 to 1 range: 3 of 10 fills 0.3, and 12 of 10 fills 1.
            questProgressBar.fillAmount = Mathf.Clamp01(currentAmount / (float)quest.QuestData.Amount);
            questProgressBar.color = questProgressColor;
        }

        questClaimBackGround.SetActive(!quest.QuestData.ShowClaimButton);
        TurnInButton.gameObject.SetActive(quest.QuestData.ShowClaimButton);
        // The turn-in button shows when the data asks for it but can be pressed only once the data
        // reports the quest complete.
        TurnInButton.Interactable = quest.QuestData.IsQuestIsComplete(_location);

        if (currentAmount >= quest.QuestData.Amount)
        {
            questProgressBar.color = questProgressCompleteColor;

            bool canReceiveReward = true;
            int maxEmpty;

            bool doublePowerUpIsActive = PowerUpsManager.Instance.HasActivePowerUp(PowerUpType.DoubleResources);
            // Most rewards go to the hub inventory, with the ship as fallback; Deliver rewards are
            // checked against the ship inventory only. The space check uses the doubled amount
            // when the power-up is active.
            if (quest.QuestData.QuestType != QuestType.Deliver)
            {
                canReceiveReward = Account.Instance.InventoryHasSpace(InventoryType.HubInventory, quest.QuestData.RewardType, (int)(quest.QuestData.Reward * (doublePowerUpIsActive ? 2 : 1)), out maxEmpty);
                if (!canReceiveReward)
                {
                    canReceiveReward = Account.Instance.InventoryHasSpace(InventoryType.ShipInventory, quest.QuestData.RewardType, (int)(quest.QuestData.Reward * (doublePowerUpIsActive ? 2 : 1)), out maxEmpty);
                }
            }
            else
            {
                canReceiveReward = Account.Instance.InventoryHasSpace(InventoryType.ShipInventory, quest.QuestData.RewardType, (int)(quest.QuestData.Reward * (doublePowerUpIsActive ? 2 : 1)), out maxEmpty);
            }

            // When the reward has no room, the inventory-full markers show, unless the quest log
            // is full.
            for (int i = 0; i < inventoryFullUI.Length; i++) { inventoryFullUI[i].SetActive(!canReceiveReward && !shouldShowQuestLogFull); }

            // Rows that cannot be claimed stop here, so the tick markers never show for them.
            if (!claimable)
                return;

            for (int i = 0; i < questCompleteUI.Length; i++) { questCompleteUI[i].SetActive(canReceiveReward); }
        }
    }

    private void SubscribeToQuest()
    {
        if (quest != null)
        {
            quest.OnAmountUpdated += UpdateQuest;
            quest.OnQuestRemoved += QuestComplete;
            subscribed = true;
        }
    }

    /// <summary>
    /// Marks the quest data Actived and detaches both handlers. The flag is cleared even when no
    /// quest is set.
    /// </summary>
    private void UnsubscribeQuest()
    {
        if (quest != null)
        {
            quest.QuestData.Actived = true;
            quest.OnAmountUpdated -= UpdateQuest;
            quest.OnQuestRemoved -= QuestComplete;
        }
        subscribed = false;
    }

    void OnLanguageChanged()
    {
        if (quest != null)
        {
            questObjectiveText.text = quest.GetLocalisedDescription();
        }
    }

    /// <summary>
    /// Handler for the quest's removal. A destroyed row only detaches itself. The quest is kept as
    /// OldQuest and unsubscribed before being cleared, because detaching needs the quest reference.
    /// </summary>
    void QuestComplete()
    {
        if (this == null || gameObject == null)
        {
            UnsubscribeQuest();
            return;
        }

        if (quest != null)
        {
            OldQuest = quest;
            UnsubscribeQuest();
            ResetQuest();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the row's controls for the current quest without rebinding any data. It switches back
    /// from the wait timer and rewires the abandon, confirm and cancel buttons as SetQuest does.
    /// </summary>
    public void SetQuest(bool _claimable)
    {
        SetTimerUnActive();
        claimable = _claimable;
        abandonQuestTween = abandonQuestPanel.GetComponent<DOTweenAnimation>();
        abandonQuestPanel.SetActive(false);
        confirmAbandonButton.onClick.RemoveAllListeners();
        confirmAbandonButton.onClick.AddListener(OnConfirmAbandonQuest);
        cancelAbandonButton.onClick.RemoveAllListeners();
        cancelAbandonButton.onClick.AddListener(OnToggleAbandonQuestPanel);
        abandonPanelActive = false;

        abandonQuestButton.onClick.RemoveAllListeners();
        if (!tutorialQuest)
        {
            abandonQuestButton.onClick.AddListener(OnToggleAbandonQuestPanel);
        }
    }

    /// <summary>
    /// Opening the panel rewinds the tween and plays it forward, so the animation starts from the
    /// beginning each time; closing just hides the panel.
    /// </summary>
    void OnToggleAbandonQuestPanel()
    {
        abandonPanelActive = !abandonPanelActive;
        if (abandonPanelActive)
        {
            abandonQuestPanel.SetActive(true);
            abandonQuestTween.DORewind();
            abandonQuestTween.DOPlayForward();
        }
        else
        {
            abandonQuestPanel.SetActive(false);
        }
    }

    /// <summary>
    /// QuestManager is called only when a quest is set, but OnAbandoned is raised either way.
    /// </summary>
    void OnConfirmAbandonQuest()
    {
        abandonPanelActive = false;
        if (quest != null)
        {
            QuestManager.AbandonQuest(quest);
        }
        if (OnAbandoned != null)
        {
            OnAbandoned(this);
        }
    }

    public void SetTimerActive()
    {
        questDisplay.SetActive(false);
        questRewardsDisplay.SetActive(false);
        questWaitTimer.SetActive(true);
    }

    public void SetTimerUnActive()
    {
        questDisplay.SetActive(true);
        questRewardsDisplay.SetActive(true);
        questWaitTimer.SetActive(false);
    }

    /// <summary>
    /// Moves the mission map camera to the quest's settlement unless a move to a target is already
    /// under way. On arrival, a zero-delay DOTween call that ignores timescale sets the camera back
    /// to free on a later tween update.
    /// </summary>
    void SetCameraTarget()
    {
        var tran = MissionMap.MissionMapEvents.RequestSettlementLocation(quest.QuestData.LocationID);

        if (tran != null && MissionMap.MissionMapEvents.RequestCameraTargetType() != MissionMap.CameraTarget.MoveToTarget)
        {
            MissionMap.MissionMapEvents.CameraMoveToTarget(tran, () =>
            {
                DOVirtual.DelayedCall(0f, () =>
                {
                    MissionMap.MissionMapEvents.SetCameraTarget(MissionMap.CameraTarget.Free);
                }).SetUpdate(true);
            }
            );
        }
    }
}
