/*
 * DestroyShipWithMortarCondition counts battle-map kills in which the mortar was the only
 * projectile that damaged the enemy. The target is the tier's fixed Amount, or an amount drawn
 * once at creation when UseRandomAmount is set. The drawn value is kept in maxAmount, and the
 * Description fills {x} with the same target.
 */
namespace WelbeVel.Achievements
{
    using System;
    using WelbeVel.MiniGames;
    using System.Collections.Generic;

    [Serializable]
    public class DestroyShipWithMortarCondition : AchievementCondition
    {
        public override string Description
        {
            get
            {
                // {x} is filled with MaxAmount, so a drawn random target appears in the text
                // rather than the asset's fixed Amount.
                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString());
            }
        }

        /// <summary>
        /// The amount from GetAmount is stored here once. MaxAmount returns it only when the tier
        /// has UseRandomAmount set.
        /// </summary>
        public override void FirstTimeCreated()
        {
            var dd = AchievementData.GetAchievementCondition(CurrentStar);
            var data = dd as DestroyShipWithMortarData;
            if (data != null)
            {
                maxAmount = data.GetAmount();
            }
        }

        public override int MaxAmount
        {
            get
            {
                var dd = AchievementData.GetAchievementCondition(CurrentStar);
                var data = dd as DestroyShipWithMortarData;
                if (data != null)
                {
                    if (data.UseRandomAmount)
                        return maxAmount;
                    return data.Amount;
                }
                return 0;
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

        protected virtual void EventManager_OnEnemyKilled(UnityEngine.Transform trans)
        {
            // damagedBy maps each projectile type to whether it hit this enemy. It is read from
            // the first Health found on the killed transform or its children.
            Dictionary<ProjectileType, bool> pairs = (trans).GetComponentInChildren<Health>().damagedBy;
            // An entry counts only when its value is true, and None entries are skipped.
            bool damagedByMortar = false, damagedByOther = false;
            foreach(var pair in pairs)
            {
                if (pair.Value)
                {
                    if (pair.Key == ProjectileType.MortarBall)
                        damagedByMortar = true;
                    else if (pair.Key != ProjectileType.None)
                        damagedByOther = true;
                }
            }
            // MortarBall:true with None:true counts. MortarBall:true with any other true type does
            // not, and neither does an enemy that took no mortar damage.
            if (damagedByMortar && !damagedByOther)
            {
                currentAmount++;
                UpdateCondition();
            }
        }
    }
}
