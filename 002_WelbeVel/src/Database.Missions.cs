using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaign missions of the mission select screen, in mission order; mission ids are 1-based,
/// so mission 1 is Missions[0].
/// </summary>
public partial class Database {

    [Serializable]
    public class CampaignMission {
        public string TitleLocalisationID;
        public string SubTitle;
        public string DescriptionLocalisationID;
        [TextArea]
        public string Description;
        /// <summary>
        /// One reward per difficulty the mission offers: 0 Normal, 1 Hard, 2 Veteran.
        /// </summary>
        public Mission.MissionReward[] Rewards = new Mission.MissionReward[0];

        public bool HasDifficulty(int difficulty) {
            return difficulty >= 0 && difficulty < Rewards.Length;
        }

        /// <summary>
        /// Gold is the hard currency reward and coin the soft one; a difficulty the mission does
        /// not offer gives 0 for both.
        /// </summary>
        public void GetReward(int difficulty, out int gold, out int coin) {
            gold = 0;
            coin = 0;
            if (HasDifficulty(difficulty) && Rewards[difficulty] != null) {
                gold = Rewards[difficulty].HardCurrencyReward;
                coin = Rewards[difficulty].SoftCurrencyReward;
            }
        }
    }

    public List<CampaignMission> Missions = new List<CampaignMission>();

    //------------------Mission------------------
    public CampaignMission GetMission(int id) {
        CampaignMission obj = (id > 0 && id <= Missions.Count) ? Missions[id - 1] : null;
        if (obj == null) {
            Debug.LogError("Unable to find Mission: " + id);
        }

        return obj;
    }
}
