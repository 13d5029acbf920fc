/*
 * Moves one map marker to the scene position set for the current main story quest. This happens on
 * Awake and whenever the hub reports a main quest update.
 */
using UnityEngine;
using System;
using WelbeVel.Quests;

namespace MissionMap
{
	public class MainQuestLocations : MonoBehaviour
	{
		public MapLocation MainQuestMapLocation;
		public MainQuest[] MainQuests;

		[Serializable]
		public class MainQuest
		{
			public MainQuestID QuestID;
			public Transform QuestLocation;
		}

		private void OnEnable ()
		{
			HubEvents.OnMainQuestUpdated += PlaceMainQuest;
		}

		private void OnDisable ()
		{
			HubEvents.OnMainQuestUpdated -= PlaceMainQuest;
		}

		private void Awake ()
		{
			PlaceMainQuest ();
		}

		private void PlaceMainQuest ()
		{
			// With no quest, or with a reach-level quest, there is no map spot, so the marker is
			// hidden.
			if (QuestManager.MainQuest == null || QuestManager.MainQuest.QuestData.QuestType == QuestType.ReachLevel) {
				MainQuestMapLocation.gameObject.SetActive (false);
				return;
			}

			MainQuestID id = MainQuestID.None;

			MainStoryQuestData mainStory = QuestManager.GetQuest<MainStoryQuestData> ();

			if (mainStory != null) {
				id = mainStory.MainQuestID;
			}

			// An id with no entry in MainQuests hides the marker as well. This includes None,
			// which is used when no story quest is found.
			int index = Array.FindIndex (MainQuests, x => x.QuestID == id);

			if (index == -1) {
				MainQuestMapLocation.gameObject.SetActive (false);
				return;
			}

			MainQuestMapLocation.transform.position = MainQuests [index].QuestLocation.position;
			MainQuestMapLocation.gameObject.SetActive (true);
		}
	}
}
