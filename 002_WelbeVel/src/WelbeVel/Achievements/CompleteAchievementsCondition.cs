/*
 * Keeps no running total: CurrentAmount is worked out again on every read by looking up each
 * listed achievement's condition through AchievementManager. OnEnable calls UpdateCondition at
 * once, so progress made before enabling shows straight away. A claim of any other achievement
 * triggers another update.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Complete once every achievement listed in the tier's data is complete; the amount is how
    /// many of them are.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CompleteAchievementsCondition : AchievementCondition
    {
        protected AchievementData[] Achievements
        {
            get
            {
                var data = AchievementConditionData as CompleteAchievementsData;
                // Missing data or a null list gives an empty array, so both target and progress
                // are 0.
                return data != null && data.Achievements != null ? data.Achievements : new AchievementData[0];
            }
        }

        public override int MaxAmount
        {
            get
            {
                return Achievements.Length;
            }
        }

        public override int CurrentAmount
        {
            get
            {
                int count = 0;
                foreach (AchievementData achievement in Achievements)
                {
                    if (achievement == null)
                    {
                        continue;
                    }
                    AchievementCondition condition = AchievementManager.GetAchievementCondition(achievement.AchievementId);
                    // A listed achievement with no condition is not counted, and neither is this
                    // condition if it is listed. Example: with three listed and two of them
                    // complete, progress is 2 of 3.
                    if (condition != null && condition != this && condition.IsComplete())
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            AchievementManager.OnAchievementClaim += OnAchievementClaim;
            // Without this immediate update, achievements completed earlier would not show until
            // the next claim.
            UpdateCondition();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            AchievementManager.OnAchievementClaim -= OnAchievementClaim;
        }

        protected virtual void OnAchievementClaim(AchievementCondition claimed)
        {
            // Its own claim is skipped, so claiming this achievement does not update it again.
            if (claimed != this)
            {
                UpdateCondition();
            }
        }
    }
}
