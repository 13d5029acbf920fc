using UnityEngine;

namespace WelbeVel.Quests
{
    /// <summary>
    /// Follows the convoy ship of a settlement convoy quest through a battle. When the battle's
    /// end asks to save the ally's health (EventManager.OnSaveAllyHealth), the convoy's health
    /// share is kept in PlayerData and under "SettlementConvoyHealth", which the sea map reads back
    /// (0 abandons the quest). A sunk convoy saves 0 at once. A won battle uses up one of the
    /// remaining convoy attackers.
    /// </summary>
    public class QuestConvoyTracker : MonoBehaviour
    {
        protected SettlementQuestMissionData _settlementQuestMissionData;
        protected Health _allyHealth;

        public void SetQuestMissionData(SettlementQuestMissionData questMissionData)
        {
            _settlementQuestMissionData = questMissionData;
        }

        protected virtual void OnEnable()
        {
            EventManager.OnRegisterAlly += EventManager_OnRegisterAlly;
            EventManager.OnAllyKilled += EventManager_OnAllyKilled;
            EventManager.OnSaveAllyHealth += EventManager_OnSaveAllyHealth;
            EventManager.OnMissionWon += EventManager_OnMissionWon;
        }

        protected virtual void OnDisable()
        {
            EventManager.OnRegisterAlly -= EventManager_OnRegisterAlly;
            EventManager.OnAllyKilled -= EventManager_OnAllyKilled;
            EventManager.OnSaveAllyHealth -= EventManager_OnSaveAllyHealth;
            EventManager.OnMissionWon -= EventManager_OnMissionWon;
        }

        protected virtual void EventManager_OnRegisterAlly(Transform ally)
        {
            if (ally != null)
            {
                _allyHealth = ally.GetComponent<Health>();
            }
        }

        protected virtual void EventManager_OnAllyKilled(Transform ally)
        {
            if (_settlementQuestMissionData == null)
                return;
            if (_allyHealth == null || (ally != null && ally == _allyHealth.transform))
            {
                SaveConvoyHealth(0f);
            }
        }

        protected virtual void EventManager_OnSaveAllyHealth()
        {
            if (_settlementQuestMissionData == null || _allyHealth == null)
                return;
            SaveConvoyHealth(_allyHealth.StartHealth > 0 ? Mathf.Clamp01(_allyHealth.CurrentHealth01) : 0f);
        }

        protected virtual void EventManager_OnMissionWon()
        {
            if (_settlementQuestMissionData == null)
                return;
            PlayerData.RemainingConvoySpawns = Mathf.Max(PlayerData.RemainingConvoySpawns - 1, 0);
            SecurePlayerPrefs.SetInt("SettlementConvoyRemainingSpawns", PlayerData.RemainingConvoySpawns);
        }

        protected void SaveConvoyHealth(float health)
        {
            PlayerData.ConvoyHealthModifier = health;
            SecurePlayerPrefs.SetFloat("SettlementConvoyHealth", health);
        }
    }
}
