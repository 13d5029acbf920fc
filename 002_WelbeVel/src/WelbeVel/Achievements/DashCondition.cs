/*
 * DashCondition counts uses of the Dash special while a battle map is active. The target is the
 * current tier's Amount from DashData, or 0 when the tier holds other data.
 */
namespace WelbeVel.Achievements
{
    public class DashCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var dd = AchievementData.GetAchievementCondition(CurrentStar);
                var data = dd as DashData;
                if (data != null)
                {
                    return data.Amount;
                }
                return 0;
            }
        }

        /// <summary>
        /// The handler is attached only on entering a battle map and removed in OnDisableBattleMap,
        /// so no dashes are counted outside battle.
        /// </summary>
        public override void OnEnterBattleMap()
        {
            EventManager.OnSpecialUsed += OnSkillUsed;
        }

        public override void OnDisableBattleMap()
        {
            EventManager.OnSpecialUsed -= OnSkillUsed;
        }

        /// <summary>
        /// Other special types return early, and each Dash adds exactly one.
        /// </summary>
        protected virtual void OnSkillUsed(SpecialType type)
        {
            if (type != SpecialType.Dash)
                return;
            currentAmount++;
            UpdateCondition();
        }
    }
}
