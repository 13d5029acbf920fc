/*
 * Daily reward progress: the current day against MaxDays, secure and last-rewarded times, two
 * reset flags, and per-index claims through ClaimReward and RewardClaimed.
 */
using System;

namespace WelbeVel.GamerServices.DailyReward.Model
{
	public interface IDailyRewardModel
	{
		int CurrentDay { get; set; }

		int MaxDays { get; set; }

		DateTime SecureTime { get; set; }

		DateTime LastRewardedTime { get; set; }

		bool ResetAfterAbscence { get; set; }

		bool ResetAfterMaxDays { get; set; }

		void ClaimReward(int index);

		bool RewardClaimed(int index);

		void Reset();

		void Init();
	}
}
