/*
 * Reward kinds: Random (0) or SecondTimeToMax.
 */
using System;

namespace WelbeVel.DailyReward
{
	public enum RewardType
	{
		Random,
		SecondTimeToMax
	}
}
