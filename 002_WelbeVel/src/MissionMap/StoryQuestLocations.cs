/*
 * Moves a single map marker to the transform set up for the current story quest. It hides the
 * marker when there is no story quest, when the quest is a reach-level quest, or when no entry
 * matches. It runs once on Awake and again on each HubEvents.OnStoryQuestUpdated while enabled.
 */
using UnityEngine;
using System;
using WelbeVel;
using WelbeVel.Quests;


namespace MissionMap
{
    public class StoryQuestLocations : MonoBehaviour
    {
        public MapLocation StoryQuestMapLocation;
        /// <summary>
        /// Lookup table matched by QuestID; if several entries share an ID, the first one wins.
        /// </summary>
        public StoryQuest[] StoryQuests;

        [Serializable]
        public class StoryQuest
        {
            public StoryQuestID QuestID;
            public Transform QuestLocation;
        }


        #region UNITY_FUNCTIONS
        void OnEnable()
        {
            HubEvents.OnStoryQuestUpdated += PlaceStoryQuest;
        }

        void OnDisable()
        {
            HubEvents.OnStoryQuestUpdated -= PlaceStoryQuest;
        }

        void Awake()
        {
            PlaceStoryQuest();
        }
        #endregion UNITY_FUNCTIONS

        void PlaceStoryQuest()
        {
            if(QuestManager.StoryQuest == null || QuestManager.StoryQuest.QuestData.QuestType == QuestType.ReachLevel)
            {
                StoryQuestMapLocation.gameObject.SetActive(false);
                return;
            }

            var storyQuestData = QuestManager.GetQuest<StoryQuestData>();

            // A null StoryQuestData yields StoryQuestID.None, which only finds an entry if one is
            // configured with None.
            var currentQuest = storyQuestData != null ? storyQuestData.StoryQuestID : StoryQuestID.None;

            var storyQuestIndex = Array.FindIndex(StoryQuests, x => x.QuestID == currentQuest);

            if(storyQuestIndex == -1)
            {
                StoryQuestMapLocation.gameObject.SetActive(false);
                return;
            }

            StoryQuestMapLocation.transform.position = StoryQuests[storyQuestIndex].QuestLocation.position;
            StoryQuestMapLocation.gameObject.SetActive(true);
        }
    }
}
