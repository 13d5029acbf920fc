/*
 * Adds the amount of every inventory addition reported by HubEvents.OnAddInventoryItem to
 * currentAmount while enabled. Additions to any inventory count, since the inventory argument is
 * not checked. MaxAmount is not overridden here.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Counts the amounts of items added to the player's inventories. The target is rolled once at
    /// creation (see CollectingResourcesData.GetAmount) and kept in maxAmount.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CollectingResourcesCondition : AchievementCondition
    {
        public override void FirstTimeCreated()
        {
            var data = AchievementConditionData as CollectingResourcesData;
            if (data != null)
            {
                // Data that is not CollectingResourcesData leaves maxAmount as it was.
                maxAmount = data.GetAmount();
            }
        }

        public override string Description
        {
            get
            {
                // Only the number replaces "{x}", with no item type after it.
                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString());
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            HubEvents.OnAddInventoryItem += HubEvents_OnAddInventoryItem;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            HubEvents.OnAddInventoryItem -= HubEvents_OnAddInventoryItem;
        }

        protected virtual void HubEvents_OnAddInventoryItem(InventoryType inventory, InventoryItem item)
        {
            // Null items and non-positive amounts change nothing and skip UpdateCondition.
            if (item == null || item.Amount <= 0)
            {
                return;
            }
            // The amount is cast to int, which drops any fractional part.
            currentAmount += (int)item.Amount;
            UpdateCondition();
        }
    }
}
