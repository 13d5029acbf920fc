/*
 * A daily quest giver that shows every quest slot. For each slot it either offers a fresh quest or
 * shows a timer, depending on whether that slot's last accept time, kept in secure prefs, falls
 * before today. Accepting a quest stamps the slot's time and reruns the menu update, so the slot
 * switches to its timer.
 */
using System;
using System.Linq;
using UnityEngine;

namespace WelbeVel.Hub
{
    public class DailyQuestPage : QuestGiver
    {
        public static DailyQuestPage DailyQuestPageInstance;
        protected override bool isDaily => true;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The most recently enabled instance is exposed statically.
            DailyQuestPageInstance = this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void MenuUpdate()
        {
            base.MenuUpdate();

            int count = QuestSlots.Length;

            for (var i = 0; i < count; i++)
            {
                QuestSlots[i].OnAbandoned += OnQuestAbandoned;
                CheckQuest(i, QuestSlots[i]);
                QuestSlots[i].gameObject.SetActive(true);
            }
        }

        private void CheckQuest(int i, QuestObjectiveUI quest)
        {
            var d = new UDateTime();

            var timeString = string.Format("LastDailyRefreshDay{0}", i);
            var debugCheck = new DateTime();
            // With no saved value, the fallback is the default DateTime's text. If parsing fails,
            // the out parameter is left at DateTime.MinValue.
            DateTime.TryParse(SecurePlayerPrefs.GetString(timeString, debugCheck.ToString()), out d.dateTime);

            if (d.WasBeforeToday())
            {
                quest.SetQuest(true);
            }
            else
            {
                quest.SetTimerActive();
            }
        }

        private void OnQuestAbandoned(QuestObjectiveUI quest)
        {
            quest.OnAbandoned -= OnQuestAbandoned;
            quest.OnAccept -= OnQuestAbandoned;
            quest.gameObject.SetActive(true);
        }

        protected override void AcceptQuest(QuestObjectiveUI quest)
        {
            OnQuestAbandoned(quest);

            // The key index is the slot's position in QuestSlots, which matches the key read in
            // CheckQuest.
            var i = QuestSlots.ToList().IndexOf(quest);
            var timeString = string.Format("LastDailyRefreshDay{0}", i);
            SecurePlayerPrefs.SetString(timeString, System.DateTime.Now.ToString());
            MenuUpdate();
        }
    }
}
