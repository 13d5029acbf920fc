using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.DailyReward
{
    /// <summary>
    /// The daily reward tracks: the free and premium reward lists (one entry per day), how many
    /// days a batch holds (MaxDays + 1) and every how many days a milestone reward comes. Loads
    /// and saves the player's progress on both tracks.
    /// </summary>
    [CreateAssetMenu(fileName = "DailyRewardsData", menuName = "WelbeVel/DailyRewardsData")]
    public class DailyRewardsData : ScriptableObject
    {
        private const string SaveKey = "DailyRewardsSaveData";

        [Header("Normal")]
        public List<RewardBase> NormalRewards = new List<RewardBase>();
        public int NormalMaxDays = 6;
        public int NormalMilestone = 7;

        [Header("Premium")]
        public List<RewardBase> PremiumRewards = new List<RewardBase>();
        public int PremiumMaxDays = 6;
        public int PremiumMilestone = 7;

        /// <summary>
        /// Makes the next batch of count rewards, starting at the track's Day in the reward list
        /// and wrapping round it. A reward that cannot be generated now (an IAP already owned)
        /// gives its place to the next one in the list that can. All start Locked.
        /// </summary>
        public List<GeneratedRewardSaveData> GenerateRewards(List<RewardBase> rewards, RewardsDayTimeSaveData timeSaveData, int count)
        {
            var result = new List<GeneratedRewardSaveData>();
            if (rewards == null || rewards.Count == 0)
                return result;

            for (int s = 0; s < count; s++)
            {
                for (int tries = 0; tries < rewards.Count; tries++)
                {
                    RewardBase reward = rewards[(timeSaveData.Day + s + tries) % rewards.Count];
                    if (reward != null && reward.CanGenerateRewards())
                    {
                        GeneratedRewardSaveData data = reward.GenerateRewards(timeSaveData);
                        data.State = RewardState.Locked;
                        result.Add(data);
                        break;
                    }
                }
            }
            return result;
        }

        public RewardsSaveData Load()
        {
            RewardsSaveData data = SerializeToString.XmlDeserializeFromString<RewardsSaveData>(
                SecurePlayerPrefs.GetString(SaveKey, string.Empty)) ?? new RewardsSaveData();
            if (data.NormalReward == null)
                data.NormalReward = new RewardsDayTimeSaveData();
            if (data.PremiumReward == null)
                data.PremiumReward = new RewardsDayTimeSaveData();
            return data;
        }

        public void Save(RewardsSaveData data)
        {
            SecurePlayerPrefs.SetString(SaveKey, SerializeToString.XmlSerializeToString(data));
            SecurePlayerPrefs.Save();
        }
    }
}
