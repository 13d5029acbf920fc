using System;

namespace WelbeVel.Quests
{
	/// <summary>
	/// ID of every main quest.
	/// </summary>
	[Serializable]
	public enum MainQuestID
	{
		/// <summary>
		/// None is 0 and LevelUp is 1, so MainQuest1 is 2. The type is marked Serializable, so
		/// renumbering changes stored values.
		/// </summary>
		None,
		LevelUp,
		MainQuest1,
		MainQuest2,
		MainQuest3,
		MainQuest4,
		MainQuest5,
		MainQuest6,
		MainQuest7,
		MainQuest8,
		MainQuest9,
		MainQuest10
	}
}
