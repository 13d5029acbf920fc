using System;

namespace WelbeVel.Quests
{
	/// <summary>
	/// ID of every story quest.
	/// </summary>
	[Serializable]
	public enum StoryQuestID
	{
		/// <summary>
		/// As in MainQuestID, None and LevelUp come first, so StoryQuest1 is 2.
		/// </summary>
		None,
		LevelUp,
		StoryQuest1,
		StoryQuest2,
		StoryQuest3,
		StoryQuest4,
		StoryQuest5,
		StoryQuest6,
		StoryQuest7,
		StoryQuest8,
		StoryQuest9,
		StoryQuest10
	}
}
