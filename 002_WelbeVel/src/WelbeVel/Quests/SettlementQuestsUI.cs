/*
 * Shows the governor quests of the current settlement as GovernorQuestItem rows and handles
 * starting and claiming them. MenuUpdate reads the SettlementAddon and one SettlementQuestsTab per
 * tier from MenuData. UpdateQuestsUIList then walks every tier and quest, reusing or creating a
 * row for each. A row's state comes from the tab's current quest index, the player's rank with the
 * settlement faction, the active settlement quest and the quest log size. A row click goes to
 * OnQuestButtonClick, which shows a dialogue whose callback adds or claims the quest. While
 * enabled, faction data and quest list events re-run MenuUpdate.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.Hub;
using WelbeVel.UI;

namespace WelbeVel.Quests
{
	public class SettlementQuestsUI : PageBase
	{
		[Header("Settlement Quest")] 
		public GovernorQuestItem GovernorQuestPrefab;
		public Transform Content;
		public GameObject ComingSoonObject;

		[Header("Dialogue")] 
		public DialogueData AffinityLow;
		public DialogueData AffinityActive;
		public DialogueData QuestLogFull;

		/// <summary>
		/// Indexed by tier; that position is the tier value passed to the tab methods.
		/// </summary>
		protected SettlementQuestsTab[] _settlementQuestsTab;
		protected SettlementAddon _settlementAddon;
		/// <summary>
		/// Row pool indexed by running position across all tiers; rows are hidden, not destroyed,
		/// between rebuilds.
		/// </summary>
		protected List<GovernorQuestItem> _governorQuestItems = new List<GovernorQuestItem>();

		[ContextMenu("UnLock Quest Cheat")]
		public void UnLockQuestCheat()
		{
			// Each tier's tab is advanced and saved, then the rows are rebuilt.
			for (int tier = 0; tier < _settlementQuestsTab.Length; tier++)
			{
				_settlementQuestsTab[tier].UnlockQuest(tier);
				_settlementQuestsTab[tier].Save();
			}

			UpdateQuestsUIList();
		}

		[ContextMenu("UnLock All Quest Cheat")]
		public void UnLockAllQuestCheat()
		{
			for (int tier = 0; tier < _settlementQuestsTab.Length; tier++)
			{
				_settlementQuestsTab[tier].UnlockAllQuest(tier);
				_settlementQuestsTab[tier].Save();
			}

			UpdateQuestsUIList();
		}

		[ContextMenu("UnLock Parent Settlement Cheat")]
		public void UnLockParentSettlementCheat()
		{
			if (_settlementQuestsTab == null)
				return;

			foreach (SettlementQuestsTab questTab in _settlementQuestsTab)
			{
				if (questTab != null && questTab.SettlementMenu != null)
				{
					// Acts on the tabs of the linked SettlementMenu, which UpdateQuestsUIList
					// checks to lock a tier.
					SettlementQuestsTab[] tabs = questTab.SettlementMenu.GetMenuTabs<SettlementQuestsTab>();
					for (int tier = 0; tier < tabs.Length; tier++)
					{
						tabs[tier].UnlockAllQuest(tier);
						tabs[tier].Save();
					}
				}
			}

			UpdateQuestsUIList();
		}


		protected override void OnEnable()
		{
			base.OnEnable();

			// Both events trigger a full rebuild through MenuUpdate.
			NationsManager.OnDataChanged += MenuUpdate;
			HubEvents.OnQuestListUpdated += MenuUpdate;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			NationsManager.OnDataChanged -= MenuUpdate;
			HubEvents.OnQuestListUpdated -= MenuUpdate;
		}

		protected GovernorQuestItem GetGovernorQuestItem(int index)
		{
			// Reuses and shows a pooled row when one exists at this position.
			if (index < _governorQuestItems.Count)
			{
				_governorQuestItems[index].gameObject.SetActive(true);
				return _governorQuestItems[index];
			}

			GameObject governorQuestObject = Instantiate(GovernorQuestPrefab.gameObject, Content);
			governorQuestObject.gameObject.SetActive(true);
			// Scale and rotation are reset after parenting under Content.
			governorQuestObject.transform.localScale = Vector3.one;
			governorQuestObject.transform.rotation = Quaternion.identity;
			GovernorQuestItem govQuestItem = governorQuestObject.GetComponent<GovernorQuestItem>();

			// The copy binds each row's listener to its own position; the row's tier and item
			// indices are read again on each click.
			int tempIndex = index;
			govQuestItem.QuestButton.onClick.AddListener(() => OnQuestButtonClick(tempIndex));
			_governorQuestItems.Add(govQuestItem);

			return govQuestItem;
		}

		protected void ResetQuestItems()
		{
			foreach (GovernorQuestItem item in _governorQuestItems)
			{
				item.gameObject.SetActive(false);
			}
		}

		protected virtual void OnQuestButtonClick(int index)
		{
			// Checks run in this order: another settlement's quest is active, rank too low, quest
			// log full, no active quest (start), active quest done (claim).
			float affinity = NationsManager.GetAffinity(_settlementAddon.Faction);
			SettlementQuestMissionData settlementQuest = GetSettlementQuest();

			GovernorQuestItem govQuestItem = _governorQuestItems[index];
			SettlementQuestsTab questData = _settlementQuestsTab[govQuestItem.TierLevel];
			ResourceSettlementQuest settlementQuestData = questData.SettlementQuestData[govQuestItem.ItemIndex];
			// True when the quest's required rank is above the player's current rank with the
			// faction, that is, when the rank is not yet reached.
			bool hasReachedFactionLvlReq = (int) settlementQuestData.Value.RankType > NationsManager.GetRank(affinity);
			bool isQuestDone = settlementQuest != null && settlementQuest.IsQuestIsComplete(_settlementAddon.Location);

			int tempIndex = index;

			if (_settlementQuestsTab[0] != null)
			{
				// An active quest owned by another settlement blocks this one; its title is shown
				// in red in place of {#1}.
				if (settlementQuest != null && settlementQuest.QuestOwner != _settlementAddon.Location)
				{
					DialogueData.WordReplace wordReplace;
					wordReplace = new DialogueData.WordReplace();
					wordReplace.OldValue = "{#1}";
					wordReplace.NewValue = "<color=red>" + settlementQuest.SettlementQuestData.Title + "</color>";

					DialogueText.ShowDialogue(AffinityActive, new[] {wordReplace});
				}
				else if (hasReachedFactionLvlReq)
				{
					DialogueData.WordReplace wordReplace;
					wordReplace = new DialogueData.WordReplace();
					wordReplace.OldValue = "{#1}";
					wordReplace.NewValue = "<color=red>" + NationsManager.GetAffinityRankName(settlementQuestData.Value.GetRankAffinity()).ToLower() + "</color>";

					DialogueText.ShowDialogue(AffinityLow, new[] {wordReplace});
					return;
				}
				else if (QuestManager.Quests.Count == 4 && !(isQuestDone && settlementQuest != null))
				{
					DialogueText.ShowDialogue(QuestLogFull);
				}
				else if (settlementQuest == null)
				{
					GovernorQuestItem.GovernorQuestState nextQuestItemState = GovernorQuestItem.GovernorQuestState.InActive;

					// The next row's state counts only if that row exists and is shown; otherwise
					// it is treated as InActive.
					if (tempIndex + 1 < _governorQuestItems.Count && _governorQuestItems[tempIndex + 1].gameObject.activeSelf)
					{
						nextQuestItemState = _governorQuestItems[tempIndex + 1].CurrentState;
					}

					// The start dialogue is offered only when neither this row nor the next is
					// Finished; AddQuest runs from its callback.
					if (_governorQuestItems[tempIndex].CurrentState != GovernorQuestItem.GovernorQuestState.Finished && nextQuestItemState != GovernorQuestItem.GovernorQuestState.Finished)
					{
						DialogueText.ShowDialogue(settlementQuestData.Value.StartDialogue, null, () => AddQuest(tempIndex));
					}
				}
				else if (isQuestDone)
				{
					DialogueText.ShowDialogue(settlementQuestData.Value.ClaimDialogue, null, () => ClaimQuest(tempIndex));
				}
			}
		}

		protected virtual void AddQuest(int index)
		{
			GovernorQuestItem govQuestItem = _governorQuestItems[index];
			SettlementQuestsTab questData = _settlementQuestsTab[govQuestItem.TierLevel];
			ResourceSettlementQuest settlementQuestData = questData.SettlementQuestData[govQuestItem.ItemIndex];

			// Builds save data tagged with this settlement's faction and location as owner, a
			// custom type, faction rewards, experience for the account level and the asset path of
			// the quest data.
			SettlementQuestMissionData quest = settlementQuestData.Value.CreateNewMissionSaveData();
			quest.Description = settlementQuestData.Value.ObjectiveDescription;
			quest.FactionType = _settlementAddon.Faction;
			quest.FactionOwner = _settlementAddon.Faction;
			quest.LocationID = _settlementAddon.Location;
			quest.QuestOwner = _settlementAddon.Location;
			quest.QuestType = QuestType.Custom;
			quest.FactionRewards = NationsManager.GetRelationRewards(_settlementAddon.Faction, true);
			quest.Experience = (uint)RewardManager.GetExperienceFromQuestLevel(Account.Instance.Level);
			quest.SettlementQuestDataPath = settlementQuestData.Path;
			settlementQuestData.Value.LoadMission(quest);
			// The quest is registered with QuestManager before entering the mission map and
			// signalling the account.
			QuestManager.CreateQuest(new Quest(quest));
			quest.EnterMissionMap();
			Account.Instance.OnSavedPropertyChanged();
		}


		protected virtual void ClaimQuest(int index)
		{
			GovernorQuestItem questItems = _governorQuestItems[index];
			SettlementQuestsTab questData = _settlementQuestsTab[questItems.TierLevel];
			
			questItems.PlayClaimFx();
			// UI raycasting on the menu manager is turned off to block input during the one-second
			// delay, and turned back on in the callback.
			GraphicRaycaster raycaster = MenuManager.Instance.GetComponent<GraphicRaycaster>();

			if (raycaster != null)
				raycaster.enabled = false;

			Quest quest = QuestManager.GetCurrentSettlementQuestData();
			SettlementQuestMissionData data = quest.QuestData as SettlementQuestMissionData;
			// The true argument and SetUpdate(true) make the delay ignore time scale, so it runs
			// even while the game is paused.
			DOVirtual.DelayedCall(1f, () =>
			{
				QuestManager.ClaimQuest(quest, questItems.TreasureFxLocation, _settlementAddon.Location);
				if (raycaster != null) raycaster.enabled = true;
			}, true).SetUpdate(true);

			// The event is sent only when the quest's data is SettlementQuestMissionData.
			if (data != null)
				AnalyticsManager.CreateEvent("SettlementQuests", "Completed " + data.FactionOwner + " level + " + questItems.TierLevel);

			// The tier's tab is advanced and saved at once, before the delayed claim runs.
			questData.UnlockQuest(questItems.TierLevel);
			questData.Save();
		}

		protected override void MenuUpdate()
		{
			base.MenuUpdate();
			_settlementAddon = MenuData.GetAddon<SettlementAddon>();

			// Without the addon, an error is logged and the rows are left as they are.
			if (_settlementAddon == null)
			{
				Debug.LogError("Settlement Addon is missing in the Menu Data");
				return;
			}

			// All rows are hidden first; only those reused by the rebuild become visible again.
			ResetQuestItems();

			_settlementQuestsTab = MenuData.GetMenuTabs<SettlementQuestsTab>();
			if (_settlementQuestsTab == null)
			{
				if (ComingSoonObject != null)
				{
					ComingSoonObject.SetActive(true);
				}

				return;
			}
			else
			{
				if (ComingSoonObject != null)
					ComingSoonObject.SetActive(_settlementQuestsTab.Length == 0);
			}

			UpdateQuestsUIList();
		}

		protected SettlementQuestMissionData GetSettlementQuest()
		{
			Quest quest = QuestManager.GetCurrentSettlementQuestData();
			return quest != null ? quest.QuestData as SettlementQuestMissionData : null;
		}

		protected virtual bool QuestLocationCheck(SettlementQuestMissionData settlementQuest)
		{
			if (settlementQuest != null)
			{
				// True only when the active settlement quest belongs to this settlement's
				// location.
				return settlementQuest.QuestOwner == _settlementAddon.Location;
			}

			return false;
		}

		protected virtual void UpdateQuestsUIList()
		{
			SettlementQuestMissionData settlementQuest = GetSettlementQuest();
			if (settlementQuest != null)
			{
				// Refreshes the active quest's progress for this location before IsQuestIsComplete
				// is read below.
				settlementQuest.UpdateQuest(_settlementAddon.Location);
			}

			float affinity = NationsManager.GetAffinity(_settlementAddon.Faction);
			// Running row position across tiers: tier 0 with 3 quests uses rows 0 to 2, and tier 1
			// starts at row 3.
			int index = 0;
			for (int tier = 0; tier < _settlementQuestsTab.Length; tier++)
			{
				SettlementQuestsTab questTab = _settlementQuestsTab[tier];
				if (questTab == null)
				{
					continue;
				}

				bool hasTabLocked = false;

				if (questTab.SettlementMenu != null)
				{
					SettlementQuestsTab tab = questTab.SettlementMenu.GetMenuTab<SettlementQuestsTab>();
					// A tier stays locked while the linked SettlementMenu's quest tab has not
					// unlocked all quests of the same tier.
					hasTabLocked = tab != null && !tab.AllQuestUnlocked(tier);
				}

				for (int i = 0; i < questTab.SettlementQuestData.Length; i++)
				{
					SettlementQuestData questData = questTab.SettlementQuestData[i].Value;
					// Null entries are logged and skipped without taking a row.
					if (questData == null)
					{
						Debug.LogError("SettlementQuestData " + i + " is NULL");
						continue;
					}

					GovernorQuestItem govQuestItem = GetGovernorQuestItem(index);
					bool hasReachedFactionLvlReq = (int)questData.RankType > NationsManager.GetRank(affinity);
					// Quests before this index show as Finished, the quest at it gets an active
					// state, and later ones are InActive.
					int currentActiveQuest = questTab.GetCurrentQuest(tier);
					bool isThisSettlementCurrentQuest = QuestLocationCheck(settlementQuest);
					bool isQuestDone = settlementQuest != null && settlementQuest.IsQuestIsComplete(_settlementAddon.Location);

					// Branch order matters: a lock from another settlement overrides every other
					// state.
					if (hasTabLocked)
					{
						string text = ScriptLocalization.Get("GovernorMissions2/CompleteOtherSettlementsFirst");
						text = text.Replace("%{LOCATION_NAME}", ScriptLocalization.Get(questTab.SettlementMenu.Name));
						govQuestItem.SetStateText(text);
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.InActive);
						govQuestItem.SetLocked(true);
					}
					else if (currentActiveQuest == i && isThisSettlementCurrentQuest && settlementQuest != null && isQuestDone)
					{
						govQuestItem.SetStateText(ScriptLocalization.Get("General/Claim"), false);
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.Claim);
						govQuestItem.SetLocked(hasReachedFactionLvlReq);
					}
					else if (currentActiveQuest == i && isThisSettlementCurrentQuest && settlementQuest != null && !isQuestDone)
					{
						govQuestItem.SetStateText(ScriptLocalization.Get("General/Inprogress"), false);
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.Active);
						govQuestItem.SetLocked(hasReachedFactionLvlReq);
					}
					else if (currentActiveQuest == i && !isThisSettlementCurrentQuest && settlementQuest != null)
					{
						govQuestItem.SetStateText(ScriptLocalization.Get("General/Available"), false);
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.Available);
						govQuestItem.SetLocked(true);
					}
					else if (currentActiveQuest == i && QuestManager.Quests.Count == 4)
					{
						govQuestItem.SetStateText(ScriptLocalization.Get("Quests/QuestLog_full"));
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.Available);
						govQuestItem.SetLocked(true);
					}
					else if (currentActiveQuest == i)
					{
						govQuestItem.SetStateText(ScriptLocalization.Get("General/Available"), false);
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.Available);
						govQuestItem.SetLocked(hasReachedFactionLvlReq);
					}
					else if (i < currentActiveQuest)
					{
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.Finished);
						govQuestItem.SetStateText(ScriptLocalization.Get("General/Complete"), false);
						govQuestItem.SetLocked(true);
					}
					else
					{
						// Later quests name the preceding quest's title as the one to complete
						// first.
						SettlementQuestData preQuestData = questTab.SettlementQuestData[i - 1].Value;
						govQuestItem.SetStateText(ScriptLocalization.Get("General/Complete mission") + " " + preQuestData.Title);
						govQuestItem.SetState(GovernorQuestItem.GovernorQuestState.InActive);
						govQuestItem.SetLocked(true);
					}

					// These fields are set whatever the state; the stored tier and index let a
					// click find the quest data again.
					govQuestItem.SetRewards(questData.RewardItems);
					govQuestItem.SetTierLevel(tier);
					govQuestItem.SetIndex(i);
					govQuestItem.SetRankText(NationsManager.GetAffinityRankName(questData.GetRankAffinity()), hasReachedFactionLvlReq);
					govQuestItem.SetTitleText(questData.Title);
					govQuestItem.SetObjectiveText(questData.ObjectiveDescription);

					govQuestItem.UpdateText();
					index++;
				}
			}
		}
	}
}
