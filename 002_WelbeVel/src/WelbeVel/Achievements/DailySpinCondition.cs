namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;
    using WelbeVel.SpinTheWheel;

    /// <summary>
    /// Counts spins of the daily prize wheel (each spin used raises DailySpin.OnSpin). A random
    /// target is rolled once at creation and kept in maxAmount.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DailySpinCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as DailySpinData;
                if (data != null)
                {
                    return data.UseRandomAmount ? maxAmount : data.Amount;
                }
                return 0;
            }
        }

        public override string Description
        {
            get
            {
                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString());
            }
        }

        public override void FirstTimeCreated()
        {
            var data = AchievementConditionData as DailySpinData;
            if (data != null)
            {
                maxAmount = data.GetAmount();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            DailySpin.OnSpin += DailySpin_OnSpin;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            DailySpin.OnSpin -= DailySpin_OnSpin;
        }

        protected virtual void DailySpin_OnSpin(DailySpin wheel)
        {
            // Only the daily wheel counts, not the paid one.
            if (wheel is PaidSpin)
            {
                return;
            }
            currentAmount++;
            UpdateCondition();
        }
    }
}
