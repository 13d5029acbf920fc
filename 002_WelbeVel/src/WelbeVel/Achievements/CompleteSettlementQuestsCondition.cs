/*
 * CompleteSettlementQuestsCondition does not count events one by one. It recomputes progress from
 * the settlement quest tabs of the current tier's MenuData. The count is taken when the condition
 * is enabled and again after every claimed quest of type Custom. The target is the tier's Amount,
 * or 0 when the tier holds other data.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;
    using WelbeVel.Hub;
    using WelbeVel.Quests;

    [Serializable]
    [DataContract]
    public class CompleteSettlementQuestsCondition : AchievementCondition
    {
        /// <summary>
        /// This always reports a reset, whatever condition is passed in.
        /// </summary>
        public override bool ResetClaimAmount(AchievementCondition achievementCondition)
        {
            return true;
        }

        public override int MaxAmount
        {
            get
            {
                var dd = AchievementData.GetAchievementCondition(CurrentStar);
                var data = dd as CompleteSettlementQuestsData;
                if (data != null)
                {
                    return data.Amount;
                }
                return 0;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // The handler is attached before the first count and detached in OnDisable. The two
            // calls must stay paired so the handler is not added twice.
            QuestManager.OnQuestClaimed += EventManager_OnQuestClaimed;
            var dd = AchievementData.GetAchievementCondition(CurrentStar);
            var data = dd as CompleteSettlementQuestsData;

            CurrentAmount = GetSettlementQuestsCount(data.MenuData);
        }

        /// <summary>
        /// Returns 0 when the menu data is null or has no settlement quest tabs.
        /// </summary>
        protected int GetSettlementQuestsCount(MenuBaseData menuBaseData)
        {
            int counts = 0;
            if (menuBaseData != null)
            {
                var tabs = menuBaseData.GetMenuTabs<SettlementQuestsTab>();
                if (tabs != null)
                {
                    // The first tab is loaded before its quest counts are read.
                    tabs[0].Load();
                    for (int i = 0; i < tabs.Length; i++)
                    {
                        counts += tabs[0].GetCurrentQuest(i);
                    }
                }
            }
            return counts;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            QuestManager.OnQuestClaimed -= EventManager_OnQuestClaimed;
        }

        protected virtual void EventManager_OnQuestClaimed(QuestData questData)
        {
            // Claims of other quest types are ignored. A Custom claim triggers a full recount,
            // written through the CurrentAmount property before UpdateCondition runs.
            if (questData.QuestType == QuestType.Custom)
            {
                var dd = AchievementData.GetAchievementCondition(CurrentStar);
                var data = dd as CompleteSettlementQuestsData;

                CurrentAmount = GetSettlementQuestsCount(data.MenuData);
                UpdateCondition();
            }
        }
    }
}
