/*
 * KillCondition counts every enemy killed while a battle map is active. The target is either the
 * tier's MaxKills or an amount drawn once at creation and stored in maxAmount. The Description
 * fills {x} with that same target.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class KillCondition : AchievementCondition
    {
        /// <summary>
        /// The amount is drawn once when the condition is first made and kept in maxAmount. It is
        /// not redrawn later.
        /// </summary>
        public override void FirstTimeCreated()
        {
            var dd = AchievementData.GetAchievementCondition(CurrentStar);
            var data = dd as KillAchievementData;
            if(data != null)
            {
                maxAmount = data.GetAmount();
            }
        }

        /// <summary>
        /// The stored amount is returned only when UseRandomAmount is set. Otherwise the asset's
        /// MaxKills is used.
        /// </summary>
        public override int MaxAmount
        {
            get
            {
                var dd = AchievementData.GetAchievementCondition(CurrentStar);
                var data = dd as KillAchievementData;
                if(data.UseRandomAmount)
                    return maxAmount;
                return data.MaxKills;
            }
        }

        public override string Description
        {
            get
            {
                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString());
            }
        }

        public override void OnEnterBattleMap()
        {
            EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        }

        public override void OnDisableBattleMap()
        {
            EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        }

        /// <summary>
        /// Every kill counts, whatever the enemy type, and the transform is not inspected.
        /// </summary>
        protected virtual void EventManager_OnEnemyKilled(UnityEngine.Transform trans)
        {
            currentAmount ++;
            UpdateCondition();
        }
    }
}
