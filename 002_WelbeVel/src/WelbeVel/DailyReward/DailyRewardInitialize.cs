using UnityEngine;

namespace WelbeVel.DailyReward
{
    /// <summary>
    /// Sets up the daily rewards in a scene. Reset starts both reward tracks over by saving empty
    /// progress.
    /// </summary>
    public class DailyRewardInitialize : MonoBehaviour
    {
        public DailyRewardsData DailyRewardsData;

        public void Reset()
        {
            DailyRewardsData.Save(new RewardsSaveData());
        }
    }
}
