/*
 * Target and progress are both recomputed on every read from AchievementManager's current daily
 * conditions, filtered by Counts. Counts leaves out nulls, this condition itself and the ignored
 * types. Updates run on each counted claim and whenever the daily set is replaced. A new day's
 * list can therefore change MaxAmount as well as CurrentAmount.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Complete once all of today's other daily achievements are claimed; conditions whose type
    /// is listed in IgnoreType don't count.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CompleteAllAchievementsDailyCondition : AchievementCondition
    {
        protected bool Counts(AchievementCondition condition)
        {
            if (condition == null || condition == this)
            {
                return false;
            }
            var data = AchievementConditionData as CompleteAllAchievementsDailyData;
            if (data != null && data.IgnoreType != null)
            {
                // An IgnoreType entry can match either the short or the namespace-qualified name,
                // for example "BuyAmmoCondition" or "WelbeVel.Achievements.BuyAmmoCondition".
                string typeName = condition.GetType().Name;
                string fullName = condition.GetType().FullName;
                if (Array.Exists(data.IgnoreType, a => a == typeName || a == fullName))
                {
                    return false;
                }
            }
            return true;
        }

        protected static AchievementCondition[] Dailies()
        {
            // A null list from the manager is treated as empty, which gives a target of 0.
            return AchievementManager.GetDailyAchievementsCondition() ?? new AchievementCondition[0];
        }

        public override int MaxAmount
        {
            get
            {
                // Example: with five dailies, one of them this condition and one of an ignored
                // type, MaxAmount is 3.
                int count = 0;
                foreach (AchievementCondition condition in Dailies())
                {
                    if (Counts(condition))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// A daily achievement counts once claimed, which moves its star past its only tier.
        /// </summary>
        public override int CurrentAmount
        {
            get
            {
                int count = 0;
                foreach (AchievementCondition condition in Dailies())
                {
                    // It uses the same Counts filter as MaxAmount, so progress never exceeds the
                    // target.
                    if (Counts(condition) && condition.IsComplete())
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
            AchievementManager.OnNewDailyAchievementUpdate += UpdateCondition;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            AchievementManager.OnAchievementClaim -= OnAchievementClaim;
            AchievementManager.OnNewDailyAchievementUpdate -= UpdateCondition;
        }

        protected virtual void OnAchievementClaim(AchievementCondition claimed)
        {
            // Claims of this condition, of ignored types or of null do not trigger an update.
            if (Counts(claimed))
            {
                UpdateCondition();
            }
        }
    }
}
