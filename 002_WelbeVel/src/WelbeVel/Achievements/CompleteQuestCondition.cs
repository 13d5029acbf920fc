/*
 * Counts completed quests toward an achievement. While enabled, it listens to the hub's
 * quest-completed event, adds one per completion and has the base condition re-check progress
 * against MaxAmount, which comes from the condition's CompleteQuestData.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Counts quests completed (HubEvents.QuestCompleted), wherever the player is.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CompleteQuestCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as CompleteQuestData;
                // Data of any other type gives a target of 0.
                return data != null ? data.Amount : 0;
            }
        }

        public override string Description
        {
            get
            {
                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString());
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Paired with the removal in OnDisable. A second OnEnable without an OnDisable between
            // them would add the handler again and count each quest twice.
            HubEvents.OnQuestCompleted += HubEvents_OnQuestCompleted;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            HubEvents.OnQuestCompleted -= HubEvents_OnQuestCompleted;
        }

        protected virtual void HubEvents_OnQuestCompleted()
        {
            currentAmount++;
            UpdateCondition();
        }
    }
}
