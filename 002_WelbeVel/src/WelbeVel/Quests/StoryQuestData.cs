/*
 * Quest record for a step of the story questline, identified by StoryQuestID. It has no progress
 * bar or abandon button and shows a claim button only for the LevelUp step.
 */
using UnityEngine;
using WelbeVel.Pirates.Enums;

namespace WelbeVel.Quests
{
	[System.Serializable]
	[System.Runtime.Serialization.DataContract]
	public class StoryQuestData : QuestData
	{
		[System.Runtime.Serialization.DataMember]
		public StoryQuestID StoryQuestID;

		public override string GetDescription()
		{
			// A ReachLevel quest with an active story quest and an in-range index shows the
			// reach-level text until the player's Level is at least LevelRequired. After that it
			// shows the current step's title; any other case shows the title for StoryQuestID.
			if(this.QuestType == WelbeVel.Quests.QuestType.ReachLevel && QuestManager.StoryQuest != null && Account.Instance.CurrentStoryQuestIndex < Database.Instance.StoryQuestline.StoryQuestLineProperties.Length)
			{
				StoryQuestProperties properties = Database.Instance.StoryQuestline.StoryQuestLineProperties[Account.Instance.CurrentStoryQuestIndex];

				if (Account.Instance.Level < properties.LevelRequired)
					return I2.Loc.ScriptLocalization.Get("Quests/Reach Level").Replace("%{PLAYER_LEVEL}", (properties.LevelRequired + 1).ToString());
				else
					return Database.Instance.StoryQuestline.GetQuestTitle(properties.ID);
			}
			else
				return Database.Instance.StoryQuestline.GetQuestTitle(this.StoryQuestID);
		}

		public override string GetLocationText()
		{
			return I2.Loc.ScriptLocalization.Get("Quests/GoToQuestLocation");
		}

		public override bool ShowProgressBar							{ get { return false; } }
		public override bool ShowClaimButton							{ get { return (this.StoryQuestID == StoryQuestID.LevelUp); } }
		public override bool ShowAbandonQuestButton						{ get { return false; } }
	}
}
