/*
 * Joins a daily reward's model, view and service. All three are settable properties, so they can
 * be wired before Init receives the day limit and the two reset flags. CheckForReward works next
 * to RewardAvailable; the events carry a bool result and an int respectively.
 */
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.GamerServices.DailyReward.View;
using System;

namespace WelbeVel.GamerServices.DailyReward.Controller
{
	public interface IDailyRewardController
	{
		event Action<bool> OnRewardedResult;

		event Action<int> OnRewarded;

		IDailyRewardModel Model { get; set; }

		IDailyRewardView View { get; set; }

		IDailyRewardService Service { get; set; }

		bool RewardAvailable { get; set; }

		void Init(int maxDays, bool resetAfterAbscence, bool resetAfterMaxDays);

		void CheckForReward();
    }
}
