/*
 * Sets up a condition that needs Amount completions. The description puts Amount into {x} of a
 * localized text, and each call returns a new CompleteSettlementQuestsCondition.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace WelbeVel.Achievements
{
	[System.Serializable]
	public class CompleteSettlementQuestsData: AchievementConditionData
	{
		public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Complete Whitebeard Story").Replace("{x}", Amount.ToString());

		[Header("Complete Quest Data")]
		public Hub.MenuBaseData MenuData;
		public int Amount;
		public override AchievementCondition GetNewAchievementCondition()
		{
			return new CompleteSettlementQuestsCondition();
		}
	}
}
