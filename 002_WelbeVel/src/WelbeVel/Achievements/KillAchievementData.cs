/*
 * Sets up a kill-count condition; each call to GetNewAchievementCondition returns a new
 * KillCondition.
 */
using UnityEngine;

namespace WelbeVel.Achievements
{
	[System.Serializable]
	public class KillAchievementData : AchievementConditionData
	{

		public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Destroy x ships");

		[Header("Kill Achievement")]
		public bool UseRandomAmount = false;
		public int MaxKills;
		public int MinKills;

		/// <summary>
		/// Integer Random.Range excludes its upper bound, so MinKills 5 and MaxKills 10 give 5 to
		/// 9. Without UseRandomAmount it returns MaxKills.
		/// </summary>
		public int GetAmount()
		{
			if (UseRandomAmount)
			{
				return Random.Range(MinKills, MaxKills);
			}
			return MaxKills;
		}
		public override AchievementCondition GetNewAchievementCondition()
		{
			return new KillCondition();
		}
	}
}
