/*
 * DestroyLegendaryShipCondition completes after one legendary ship of the type named by the
 * current tier is destroyed on a battle map.
 */
namespace WelbeVel.Achievements
{
    using WelbeVel.MiniGames;

    public class DestroyLegendaryShipCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                // The target is fixed at 1, so one matching kill completes the tier.
                return 1;
            }
        }

        public override void OnEnterBattleMap()
        {
            EventManager.OnLegendaryDestroyed += OnLegendaryDestroyed;
        }

        public override void OnDisableBattleMap()
        {
            EventManager.OnLegendaryDestroyed -= OnLegendaryDestroyed;
        }

        /// <summary>
        /// The destroyed ship's type is compared with the tier's ShipType. A mismatch, or a tier
        /// holding other data, changes nothing.
        /// </summary>
        protected virtual void OnLegendaryDestroyed(ShipType type)
        {
            var dd = AchievementData.GetAchievementCondition(CurrentStar);
            var data = dd as DestroyLegendaryShipData;
            if (data != null)
            {
                if (data.ShipType == type)
                {
                    currentAmount++;
                    UpdateCondition();
                }
            }
        }
    }
}
