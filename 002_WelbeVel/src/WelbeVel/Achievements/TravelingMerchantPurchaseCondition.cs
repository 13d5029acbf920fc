/*
 * TravelingMerchantPurchaseCondition counts traveling merchant purchases made while a mission map
 * is active. The target is the current tier's Amount, or 0 when the tier holds other data.
 */
namespace WelbeVel.Achievements
{
    public class TravelingMerchantPurchaseCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var dd = AchievementData.GetAchievementCondition(CurrentStar);
                var data = dd as TravelingMerchantPurchaseData;
                if (data != null)
                {
                    return data.Amount;
                }
                return 0;
            }
        }

        /// <summary>
        /// This condition listens on the mission map, not the battle map. The handler is removed in
        /// OnDisableMissionMap.
        /// </summary>
        public override void OnEnterMissionMap()
        {
            EventManager.OnTravelingMerchantPurchase += OnPurchaseItem;
        }

        public override void OnDisableMissionMap()
        {
            EventManager.OnTravelingMerchantPurchase -= OnPurchaseItem;
        }

        /// <summary>
        /// Every purchase adds one, because the event carries no item or price to filter on.
        /// </summary>
        protected virtual void OnPurchaseItem()
        {
            currentAmount++;
            UpdateCondition();
        }
    }
}
