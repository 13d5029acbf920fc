/*
 * Counts building upgrades toward an achievement, one per upgrade whatever the building or level.
 * It listens only from OnEnterHub to OnDisableHub, so upgrades outside that span are not counted.
 * The target comes from UpgradeBuildingsData.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Counts building upgrades made in the hub, one per upgrade whatever the building.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UpgradeBuildingsCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as UpgradeBuildingsData;
                return data != null ? data.Amount : 0;
            }
        }

        public override string Description
        {
            get
            {
                // "{x}" in the current star's text becomes the target, so a target of 10 shows as
                // 10.
                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString());
            }
        }

        public override void OnEnterHub()
        {
            HubEvents.OnBuildingUpgraded += HubEvents_OnBuildingUpgraded;
        }

        public override void OnDisableHub()
        {
            HubEvents.OnBuildingUpgraded -= HubEvents_OnBuildingUpgraded;
        }

        protected virtual void HubEvents_OnBuildingUpgraded(BuildingType building, int toLevel)
        {
            // building and toLevel are not read: an upgrade to level 3 adds one, like any other
            // upgrade.
            currentAmount++;
            UpdateCondition();
        }
    }
}
