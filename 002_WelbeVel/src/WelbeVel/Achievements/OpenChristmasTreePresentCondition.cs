/*
 * Counts presents claimed at the Christmas tree toward an achievement. While enabled, it listens
 * to the tree page's claim event, adds one per claim and has the base condition re-check progress.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Counts the presents claimed at the Christmas tree (ChristmasTreePage.OnClaimChristmasReward).
    /// </summary>
    [Serializable]
    [DataContract]
    public class OpenChristmasTreePresentCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as OpenChristmasTreePresentData;
                // The target is OpenChristmasTreePresentData.Amount, or 0 for data of another
                // type.
                return data != null ? data.Amount : 0;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            ChristmasTreePage.OnClaimChristmasReward += ChristmasTreePage_OnClaimChristmasReward;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            ChristmasTreePage.OnClaimChristmasReward -= ChristmasTreePage_OnClaimChristmasReward;
        }

        protected virtual void ChristmasTreePage_OnClaimChristmasReward()
        {
            // The count is raised before UpdateCondition so the check sees this claim. At 4 of 5,
            // the fifth claim is checked as 5.
            currentAmount++;
            UpdateCondition();
        }
    }
}
