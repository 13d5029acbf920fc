
/*
 * Keeps a log of notifications keyed by string ID and shows a timed pop-up for new ones. Static
 * methods record each ID's NotificationBase in a static queue, so notifications can be added
 * before any instance of this component exists. The singleton instance turns queued IDs into
 * NotificationItem rows under NotificationList and replays pending pop-ups in OnEnable. Which IDs
 * have already popped up or been checked is kept in two static lists, loaded lazily from
 * SecurePlayerPrefs and written back by SaveNotificationCache. Clicking a row opens or closes its
 * content in the log window and folds every other row.
 */
using DG.Tweening;

using GameSparks.Api.Messages;

using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Quests;
using WelbeVel.Garage;
using WelbeVel.Serialize;

using System;
using System.Collections.Generic;
using System.Linq;

public class NotificationLogUI : MonoBehaviour
{

	/// <summary>
	/// Set by the first component to run Awake; the static add and remove methods only touch UI
	/// rows while this is non-null.
	/// </summary>
	public static NotificationLogUI instance;


	[Header("Notification Log")]
	[Space(3)]
	public Transform NotificationList;
	public GameObject NotificationItemPrefab;

	/// <summary>
	/// Row whose fold-out is treated as open; ShowAndHideNotificationItems folds every row except
	/// this one, and OnNotificationItemClick toggles it.
	/// </summary>
	public NotificationItem currentNotification;

	protected static List<String> _CheckNotifications;
	/// <summary>
	/// Loaded on first read from the SecurePlayerPrefs key "CheckedNotifications", falling back to
	/// an empty list when deserialisation gives null; the setter only replaces the cached list, so
	/// SaveNotificationCache must be called to persist it.
	/// </summary>
	public static List<String> CheckedNotifications
	{
		get
		{
			if (_CheckNotifications == null)
			{
				_CheckNotifications = SerializeToString.JsonDeserializeFromString<List<String>>(SecurePlayerPrefs.GetString("CheckedNotifications", string.Empty), Newtonsoft.Json.TypeNameHandling.Auto) ?? new List<String>();
			}
			return _CheckNotifications;
		}
		set
		{
			_CheckNotifications = value;
		}
	}
	protected static List<String> _ShowedNotifications;
	/// <summary>
	/// IDs whose pop-up has already been shown; ShowNotificationPopUp skips these unless forceShow
	/// is set. Loaded and saved the same way as CheckedNotifications.
	/// </summary>
	public static List<String> ShowedNotifications
	{
		get
		{
			if (_ShowedNotifications == null)
			{
				_ShowedNotifications = SerializeToString.JsonDeserializeFromString<List<String>>(SecurePlayerPrefs.GetString("ShowedNotifications", string.Empty), Newtonsoft.Json.TypeNameHandling.Auto) ?? new List<String>();
			}
			return _ShowedNotifications;
		}
		set
		{
			_ShowedNotifications = value;
		}
	}

	/// <summary>
	/// One instantiated row per ID, created on demand by GetNotification and never removed here.
	/// </summary>
	private Dictionary<string, NotificationItem> notifications = new Dictionary<string, NotificationItem>();

	[Space(10)]
	[Header("Notification Pop Up")]
	[Space(3)]

	public CanvasGroup PopUp;
	public Image PopUpIcon;
	public UIButton PopUpButton;


	/// <summary>
	/// Invoked with the display time each time a pop-up is shown.
	/// </summary>
	public static Action<float> OnNotification;
	/// <summary>
	/// Receives the number of rows that are both new and active, computed by UpdateNewCount.
	/// </summary>
	public static Action<int> SetNotificationCount;

	// Log Window
	[Space(10)]
	[Header("Log Window")]
	public LogUIWindow logWindow;

	/// <summary>
	/// Row whose content the log window currently shows; ShowLog closes the window when this same
	/// row is passed again.
	/// </summary>
	private NotificationItem currentLogItem;

	[Header("Default Notifications")]
	[Space(3)]
	public NotificationBase UpdateLogBase;
	public NotificationBase MainQuestLogBase;
	public NotificationBase StoryQuestLogBase;

	void Awake()
	{
		// A later duplicate disables itself instead of replacing the existing instance.
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Reading the properties here loads them first if they were not loaded yet, so an untouched
	/// list is written back unchanged.
	/// </summary>
	public static void SaveNotificationCache()
	{
		// Checked Notifications
		if (CheckedNotifications != null)
		{
			SecurePlayerPrefs.SetString("CheckedNotifications", SerializeToString.JsonSerializeToString(CheckedNotifications, Newtonsoft.Json.TypeNameHandling.Auto));
		}
		// Showed Notifications
		if (ShowedNotifications != null)
		{
			SecurePlayerPrefs.SetString("ShowedNotifications", SerializeToString.JsonSerializeToString(ShowedNotifications, Newtonsoft.Json.TypeNameHandling.Auto));
		}
	}

	public void SetNotificationNewState(string ID, bool state)
	{
		NotificationItem notification;
		// Does nothing for an ID without a row; unlike GetNotification it never creates one.
		if (notifications.TryGetValue(ID, out notification))
		{
			notification.IsNew = state;
			notification.UpdateGraphic();
		}
	}

	public void HandleDefaultNotifications()
	{
		// Update
		var currentVersion = Application.version;
		// Version stored in plain PlayerPrefs when the update log was last opened; on a first run
		// the default "None" differs from Application.version, so the entry counts as updated.
		var lastVersion = UnityEngine.PlayerPrefs.GetString("UpdateLog", "None");
		bool versionUpdated = lastVersion != currentVersion;
		if (!versionUpdated)
		{
			ShowedNotifications.Add("whatsNew");
			// Distinct drops the duplicate added on every launch where the ID was already
			// recorded.
			ShowedNotifications = ShowedNotifications.Distinct().ToList();
			CheckedNotifications.Add("whatsNew");
			CheckedNotifications = CheckedNotifications.Distinct().ToList();
		}
		else
		{
			if (ShowedNotifications.Contains("whatsNew"))
			{
				// Forgetting the ID lets the update entry count as new again after a version
				// change.
				ShowedNotifications.RemoveAll((x) => x == "whatsNew");
			}
			if (CheckedNotifications.Contains("whatsNew"))
			{
				CheckedNotifications.RemoveAll((x) => x == "whatsNew");
			}
		}

		// Check Whats New log
		AddNotification("whatsNew", UpdateLogBase, canOverride: true, showPopUp: false);
		// AddNotification has just created the row because an instance exists, so this returns it
		// rather than building another.
		var whatsNewNotification = GetNotification("whatsNew");
		whatsNewNotification.IsNew = versionUpdated;
		whatsNewNotification.UpdateGraphic();

		// Clearing first stops repeated OnEnable calls from stacking duplicate handlers; opening
		// the log stores the current version, so the next launch takes the not-updated branch.
		UpdateLogBase.OnActivate = null;
		UpdateLogBase.OnActivate += () => instance.ShowLog("whatsNew");
		UpdateLogBase.OnActivate += () =>
		{
			PlayerPrefs.SetString("UpdateLog", currentVersion);
			PlayerPrefs.Save();
		};

		// Add Quest Notifications and PopUps
		AddStoryQuestNotification();
		AddMainQuestNotification();

	}

	public void AddStoryQuestNotification()
	{
		// Only starts the pop-up when the quest check passes; ShowNotificationPopUp itself
		// suppresses an ID already shown.
		if (QuestManager.CheckStoryQuest())
		{
			ShowNotificationPopUp("startStoryQuest", StoryQuestLogBase);
		}
	}

	public void AddMainQuestNotification()
	{
		if (QuestManager.CheckMainQuest())
		{
			ShowNotificationPopUp("startMainQuest", MainQuestLogBase);
		}
	}

	void OnEnable()
	{
		// Default notifications
		HandleDefaultNotifications();

		// Builds rows for IDs queued while no instance existed; GetNotification fills each one
		// from its queued NotificationBase.
		foreach (var item in queue)
		{
			if (!notifications.ContainsKey(item.Key))
			{
				GetNotification(item.Key);
			}
		}
		foreach (var item in popUpQueue)
		{
			// Every pending ID is also in queue, because pop-ups are only deferred after the ID is
			// queued and RemoveNotification drops it from both.
			ShowNotificationPopUp(item, queue[item]);
		}
		// Cleared so a later re-enable does not replay the same pop-ups.
		popUpQueue.Clear();

		UpdateListLayout();
	}

	public void ClearCurrentLogItem()
	{
		currentNotification = null;
		currentLogItem = null;
		// Passing null makes ShowLog close the log window.
		ShowLog((NotificationItem)null);
		ShowAndHideNotificationItems();
	}

	public void UpdateListLayout()
	{
		// Forces the layout to update in the same frame, so newly inserted rows are positioned at
		// once.
		LayoutRebuilder.ForceRebuildLayoutImmediate(NotificationList as RectTransform);
	}

	/// <summary>
	/// Opens Log Window with Included Prefab and Ex. Properties. If Included Prefab is null it creates one from Notification Item.
	/// </summary>
	public GameObject ShowLog(string ID, GameObject IncludedPrefab = null)
	{
		// GetNotification creates an empty row when none exists for ID.
		return ShowLog(GetNotification(ID), IncludedPrefab);
	}
	/// <summary>
	/// Opens Log Window with Included Prefab. If Included Prefab is null it creates one from Notification Item.
	/// </summary>
	public GameObject ShowLog(NotificationItem notificationItem = null, GameObject IncludedPrefab = null)
	{
		// Acts as a toggle: a different row opens, while passing the row already shown, or null,
		// closes the window and clears currentLogItem.
		bool show = notificationItem != null && notificationItem != currentLogItem;

		currentLogItem = (show ? notificationItem : null);

		GameObject prefab = null;
		if (show)
		{
			prefab = IncludedPrefab;
			if (IncludedPrefab == null)
			{
				prefab = notificationItem != null && notificationItem.NotificationInfo != null ? notificationItem.NotificationInfo.NotificationWindowPrefab : null;
			}
		}

		// Called when closing as well, with show false and a null prefab.
		var result = logWindow.ShowLog(notificationItem, prefab, show);

		if (show)
		{
			// 90 marks an open row and -90 a closed one.
			notificationItem.SetArrowAngle(90);
		}
		else if (notificationItem != null)
		{
			notificationItem.SetArrowAngle(-90);
		}
		return result;
	}

	public void ShowNotificationPopUp(string ID, NotificationBase notification, float displayTime = 10, bool forceShow = false)
	{
		// Recording the ID before showing makes each pop-up appear once per ID; forceShow replays
		// one already recorded. The cache is saved even when nothing was added.
		if (ShowedNotifications.Contains(ID))
		{
			if (!forceShow)
			{
				return;
			}
		}
		else
		{
			ShowedNotifications.Add(ID);
		}
		SaveNotificationCache();

		ShowNotificationPopUp(ID, notification.Icon, ScriptLocalization.Get(notification.Title), displayTime);
	}

	public void ShowNotificationPopUp(string ID, Sprite Icon = null, string text = "", float displayTime = 10)
	{
		// Killing without completing stops the previous pop-up's delayed fade-out and its
		// OnComplete from hiding this one.
		PopUp.DOKill(false);

		PopUpIcon.gameObject.SetActive(Icon != null);
		PopUpIcon.sprite = Icon;

		PopUp.GetComponentInChildren<Text>().text = text;


		PopUpButton.Interactable = true;
		PopUp.interactable = true;
		PopUp.blocksRaycasts = true;
		// Speed-based with a value of 1 fades at one alpha unit per second; SetUpdate(true) uses
		// unscaled time, so it still runs while Time.timeScale is 0. The fade-out starts after
		// displayTime seconds and only then turns off input.
		PopUp.DOFade(1, 1).SetSpeedBased().SetUpdate(true);
		PopUp.DOFade(0, 1).SetSpeedBased().SetDelay(displayTime).SetUpdate(true).OnComplete(() =>
		{
			PopUpButton.Interactable = false;
			PopUp.interactable = false;
			PopUp.blocksRaycasts = false;
		});

		if (OnNotification != null)
		{
			OnNotification(displayTime);
		}
	}

	/// <summary>
	/// Hides the pop-up at once, opens the quest log if it is closed and selects entry 1 of a child
	/// UISwitchMenu; a QuestLogUI is expected on this same GameObject.
	/// </summary>
	public void OnPopUpClick()
	{
		PopUpButton.Interactable = false;
		PopUp.interactable = false;
		PopUp.blocksRaycasts = false;

		PopUp.DOKill(false);
		PopUp.DOFade(0, 1).SetSpeedBased().SetUpdate(true);

		var questLogUI = GetComponent<QuestLogUI>();
		var uiSwitch = GetComponentInChildren<UISwitchMenu>();
		if (!questLogUI.GetToggle())
		{
			questLogUI.ToggleQuestLog();
		}
		if (uiSwitch)
		{
			uiSwitch.SetSelection(1);
		}

	}

	public void UpdateNewCount()
	{
		if (SetNotificationCount != null)
		{
			// For example, with three new rows of which one is inactive, the count sent is 2.
			SetNotificationCount(notifications.Where((x) => x.Value.IsNew && x.Value.Active).Count());
		}
		SaveNotificationCache();
	}

	/// <summary>
	/// Static, so queued data outlives this instance and can be filled before one exists.
	/// </summary>
	private static Dictionary<string, NotificationBase> queue = new Dictionary<string, NotificationBase>();
	/// <summary>
	/// IDs whose pop-up was requested while no instance existed; kept free of duplicates.
	/// </summary>
	private static List<string> popUpQueue = new List<string>();

	/// <summary>
	/// For a queued ID this also forgets its shown and checked state, so adding it again shows the
	/// pop-up again. The row stays in notifications and is only reset; if it is the open row, the
	/// log and quest log are closed first.
	/// </summary>
	public static void RemoveNotification(string ID)
	{
		if (queue.ContainsKey(ID))
		{
			var notification = queue[ID];

			ShowedNotifications.Remove(ID);
			CheckedNotifications.Remove(ID);
			queue.Remove(ID);
			popUpQueue.Remove(ID);
			SaveNotificationCache();
		}
		else if (ShowedNotifications.Contains(ID))
		{
			ShowedNotifications.Remove(ID);
			SaveNotificationCache();
		}

		if (instance != null && instance.notifications.ContainsKey(ID))
		{
			var notification = instance.notifications[ID];
			if (instance.currentNotification == notification)
			{
				instance.ShowAndHideNotificationItems(hideAll: true);
			}
			notification.ResetNotification();
		}
	}

	public static void AddNotification(string ID, INotification scriptableObject, bool canOverride = true, bool showPopUp = true)
	{
		AddNotification(ID, scriptableObject.Notification, canOverride, showPopUp);
	}

	/// <summary>
	/// An existing ID with canOverride false is ignored. Overriding without showPopUp only replaces
	/// the queued data and does not refresh the row here.
	/// </summary>
	public static void AddNotification(string ID, NotificationBase notification, bool canOverride = true, bool showPopUp = true)
	{
		if (queue.ContainsKey(ID))
		{
			if (canOverride)
			{
				queue[ID] = notification;
				if (showPopUp)
				{
					if (instance)
					{
						instance.GetNotification(ID).SetNotification(ID, notification);
						instance.ShowNotificationPopUp(ID, notification);
					}
					else
					{
						popUpQueue.Add(ID);
						popUpQueue = popUpQueue.Distinct().ToList();
					}
				}
			}
		}
		else
		{
			queue.Add(ID, notification);
			if (instance != null)
			{
				instance.GetNotification(ID).SetNotification(ID, notification);
			}
			if (showPopUp)
			{
				if (instance)
				{
					instance.ShowNotificationPopUp(ID, notification);
				}
				else
				{
					popUpQueue.Add(ID);
					popUpQueue = popUpQueue.Distinct().ToList();
				}
			}
		}
		SaveNotificationCache();
	}

	/// <summary>
	/// Adding the new row to notifications before calling AddNotification makes the nested
	/// GetNotification inside it return this same row instead of creating another.
	/// </summary>
	public NotificationItem GetNotification(string ID)
	{
		NotificationItem notification;
		if (notifications.TryGetValue(ID, out notification))
		{
			return notification;
		}
		else
		{
			notification = AddNotificationItem();
			notifications.Add(ID, notification);
			NotificationBase notificationBase;
			if (!queue.TryGetValue(ID, out notificationBase))
			{
				// An ID with no queued data gets an empty NotificationBase, which AddNotification
				// queues with a pop-up request.
				notificationBase = new NotificationBase(String.Empty, String.Empty, null, null, String.Empty, null);
				AddNotification(ID, notificationBase, canOverride: true, showPopUp: true);
			}

			notification.SetNotification(ID, notificationBase);
			return notification;
		}
	}

	private void OnNotificationItemClick(NotificationItem notificationItem)
	{
		if (currentLogItem != notificationItem)
		{
			// With another row shown, passing currentLogItem makes ShowLog close it, since it
			// equals the row already shown.
			ShowLog(currentLogItem);
		}

		if (currentNotification != notificationItem)
		{
			currentNotification = notificationItem;
		}
		else
		{
			// Clicking the current row again clears it, so the loop below folds every row.
			currentNotification = null;
		}

		ShowAndHideNotificationItems();
	}

	/// <summary>
	/// hideAll also closes the log window and the quest log. Other rows that are folded out get
	/// folded; the rest only have their arrow reset.
	/// </summary>
	public void ShowAndHideNotificationItems(bool hideAll = false)
	{
		if (hideAll)
		{
			currentNotification = null;
			ShowLog((NotificationItem)null);
			var questLogUI = GetComponent<QuestLogUI>();
			if (questLogUI.GetToggle())
			{
				questLogUI.ToggleQuestLog();
			}
		}

		foreach (var item in notifications)
		{
			var notification = item.Value;
			if (currentNotification == null || currentNotification != notification)
			{
				if (notification.FoldOut)
				{
					notification.SetFold(false);
				}
				else
				{
					notification.SetArrowAngle(-90);
				}
			}
		}
	}

	private NotificationItem AddNotificationItem()
	{
		GameObject item = Instantiate(NotificationItemPrefab, NotificationList);
		var notiItem = item.GetComponent<NotificationItem>();
		// Newest rows go to the top of the list; the click handler is subscribed once, when each
		// row is created.
		item.transform.SetAsFirstSibling();

		UpdateListLayout();

		// Call OnClick
		notiItem.OnClick += OnNotificationItemClick;

		return notiItem;
	}
}
