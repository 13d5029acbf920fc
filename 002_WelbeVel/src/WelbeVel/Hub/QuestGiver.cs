using UnityEngine;
using WelbeVel.Quests;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A hub page offering generated quests in its QuestSlots. Each update offers the quests the
    /// generator keeps for this page (daily or not) and takes a quest off the offer list once a
    /// slot accepts it.
    /// </summary>
    public class QuestGiver : PageBase
    {
        public QuestObjectiveUI[] QuestSlots;

        /// <summary>
        /// Daily givers offer daily quests (larger amounts, see QuestGenerator.GenerateQuest).
        /// </summary>
        protected virtual bool isDaily => false;

        /// <summary>
        /// The handler is removed before it is added, so updating again never stacks it. Each slot
        /// then shows the quest offered for its index; a slot with no offer is emptied and hidden.
        /// </summary>
        protected override void MenuUpdate()
        {
            base.MenuUpdate();

            if (QuestSlots == null)
            {
                return;
            }

            Quest[] quests = QuestGenerator.GetQuests(QuestSlots.Length, true, isDaily);
            for (int i = 0; i < QuestSlots.Length; i++)
            {
                QuestObjectiveUI slot = QuestSlots[i];
                slot.OnAccept -= AcceptQuest;
                slot.OnAccept += AcceptQuest;
                if (i < quests.Length && quests[i] != null)
                {
                    slot.SetReceivableQuest(quests[i], false, isDaily);
                }
                else
                {
                    slot.ResetQuest();
                    slot.gameObject.SetActive(false);
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (QuestSlots == null)
            {
                return;
            }
            foreach (QuestObjectiveUI slot in QuestSlots)
            {
                if (slot != null)
                {
                    slot.OnAccept -= AcceptQuest;
                }
            }
        }

        /// <summary>
        /// The slot has already handed its quest to the QuestManager; the quest leaves the offer
        /// list and the slot is hidden until the next update offers it a new quest.
        /// </summary>
        protected virtual void AcceptQuest(QuestObjectiveUI quest)
        {
            quest.OnAccept -= AcceptQuest;
            QuestGenerator.OnAcceptQuest(quest.OldQuest, LocationID.None);
            quest.gameObject.SetActive(false);
            MenuUpdate();
        }
    }
}
