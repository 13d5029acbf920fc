/*
 * Counts kills for a settlement quest. While enabled, it listens for enemy deaths and raises
 * CurrentAmount on the save data given through SetQuestMissionData.
 */
using UnityEngine;

namespace WelbeVel.Quests
{
    public class QuestKillTracker : MonoBehaviour
    {
        protected SettlementQuestMissionData _settlementQuestMissionData;

        public void SetQuestMissionData(SettlementQuestMissionData questMissionData)
        {
            _settlementQuestMissionData = questMissionData;
        }

        protected virtual void OnEnable()
        {
            EventManager.OnEnemyKilled += this.EventManager_OnEnemyKilled;
        }

        protected virtual void OnDisable()
        {
            EventManager.OnEnemyKilled -= this.EventManager_OnEnemyKilled;
        }

        /// <summary>
        /// A kill counts only when the dead object has a CharacterShip whose faction equals the
        /// data's FactionType. Kills that happen before SetQuestMissionData is called are ignored.
        /// </summary>
        protected virtual void EventManager_OnEnemyKilled(Transform trans)
        {
            if(trans != null && _settlementQuestMissionData != null)
            {
                var shipType = trans.GetComponent<CharacterShip>();

                if (shipType != null && shipType.Faction == _settlementQuestMissionData.FactionType)
                {
                    _settlementQuestMissionData.CurrentAmount++;
                }
            }
        }

    }
}
