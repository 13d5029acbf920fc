/*
 * Each finished chest opening adds its number of equipment cards to currentAmount and calls
 * UpdateCondition. The handler is subscribed only between OnEnable and OnDisable. The target is
 * the data's fixed Amount and is not rolled.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WelbeVel.MiniGames.Treasury;

    /// <summary>
    /// Counts the equipment upgrade cards (EquipmentTreasure rewards) the player gets from opened
    /// chests.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CollectUpgradeCardsCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as CollectUpgradeCardsData;
                // Data that is not CollectUpgradeCardsData gives a target of 0.
                return data != null ? data.Amount : 0;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            OpenTreasureAnimation.OnOpenComplete += OpenTreasureAnimation_OnOpenComplete;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            OpenTreasureAnimation.OnOpenComplete -= OpenTreasureAnimation_OnOpenComplete;
        }

        protected virtual void OpenTreasureAnimation_OnOpenComplete(string chestId, List<TreasureItem> rewards)
        {
            // Each EquipmentTreasure item counts as one card, whatever else the chest held, and a
            // null list counts as none. For example, three rewards of which two are equipment add
            // 2.
            int cards = rewards != null ? rewards.FindAll(x => x is EquipmentTreasure).Count : 0;
            // An opening without cards skips UpdateCondition.
            if (cards == 0)
            {
                return;
            }
            currentAmount += cards;
            UpdateCondition();
        }
    }
}
