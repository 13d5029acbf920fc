/*
 * The daily reward view holds the model, takes an array of RewardModel entries, and raises
 * ClaimReward with an int.
 */
using WelbeVel.GamerServices.DailyReward.Model;
using System;

namespace WelbeVel.GamerServices.DailyReward.View
{
	public interface IDailyRewardView
	{
		IDailyRewardModel Model { get; set; }

		event Action<int> ClaimReward;

		void SetRewards(RewardModel[] rewardModel);

		void UpdateView();

		void ShowAvailable();
	}
}
