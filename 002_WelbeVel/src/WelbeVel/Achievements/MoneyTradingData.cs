/*
 * Sets up a trading-money condition whose localized description puts Amount into {x}; each call
 * returns a new MoneyTradingCondition.
 */
using Newtonsoft.Json;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Achievements
{
	[System.Serializable]
	public class MoneyTradingData : AchievementConditionData
	{
		public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Money from Trading").Replace("{x}", Amount.ToString());

		[Header("Money Trading")]
		public int Amount;

		public override AchievementCondition GetNewAchievementCondition()
		{
			return new MoneyTradingCondition();
		}
	}
}
