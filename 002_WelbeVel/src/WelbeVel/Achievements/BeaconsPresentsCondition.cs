/*
 * Counts treasures found on the mission map whose type matches the BeaconsPresentsData of the
 * current star, whose Amount is the target; a star with another kind of data has a target of 0.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using WelbeVel.Quests;

namespace WelbeVel.Achievements
{
    [Serializable]
    public class BeaconsPresentsCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                AchievementConditionData achievementCondition = AchievementData.GetAchievementCondition(CurrentStar);
                BeaconsPresentsData beaconsPresentsData = achievementCondition as BeaconsPresentsData;
                if (beaconsPresentsData != null)
                {
                    return beaconsPresentsData.Amount;
                }
                return 0;
            }
        }

        public override void OnEnterMissionMap()
        {
            // Subscribed only while the mission map is the active scene, through the base class's
            // scene hooks.
            MissionMap.MissionMapEvents.OnChristmasTreasureFound += MissionMapEvents_OnChristmasTreasureFound;
        }

        public override void OnDisableMissionMap()
        {
            MissionMap.MissionMapEvents.OnChristmasTreasureFound -= MissionMapEvents_OnChristmasTreasureFound;
        }

        private void MissionMapEvents_OnChristmasTreasureFound(TreasureHuntType type)
        {
            var achievementCondition = this.AchievementData.GetAchievementCondition(this.CurrentStar);
            var specialBeaconPresentsData = achievementCondition as BeaconsPresentsData;
            // Finds of any other type, or data of another kind, leave the count unchanged.
            if (specialBeaconPresentsData != null && specialBeaconPresentsData.Type == type)
            {
                this.currentAmount += 1;
                UpdateCondition();
                SettlementAchievementManager.Save();
            }
        }
    }
}
