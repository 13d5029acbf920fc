/*
 * Scene component for the kill quest that subscribes to mission-map and mission-complete events
 * while enabled. It forwards them to the current settlement quest's SettlementKillQuestData:
 * entering a mission location starts combat for that location's index, and a completed mission
 * ends the combat.
 */
using UnityEngine;
using WelbeVel.Quests;

public class SettlementKillQuestBehaviour : MonoBehaviour
{
    void OnEnable()
    {
        MissionMap.MissionMapEvents.OnEnterSettlementMissionLocation += MissionMapEvents_OnEnterSettlementMissionLocation;
        EventManager.ShowVictoryAnimation(EventManager_OnMissionComplete);
        EventManager.OnMissionComplete += EventManager_OnMissionComplete;
    }

    void OnDisable()
    {
        MissionMap.MissionMapEvents.OnEnterSettlementMissionLocation -= MissionMapEvents_OnEnterSettlementMissionLocation;
        EventManager.OnMissionComplete -= EventManager_OnMissionComplete;
    }

    /// <summary>
    /// Logs an error and does nothing when the current quest data is of another type.
    /// </summary>
    void MissionMapEvents_OnEnterSettlementMissionLocation(int index)
    {
        var q = QuestManager.GetCurrentSettlementQuestData();
        var killQuestData = q.QuestData as SettlementKillQuestData;
        if (killQuestData == null)
        {
            Debug.LogError("Current quest is not of type SettlementKillQuestData!");
            return;
        }
        killQuestData.StartCombat(index);
    }

    /// <summary>
    /// Uses the same type check before ending the combat.
    /// </summary>
    void EventManager_OnMissionComplete()
    {
        var q = QuestManager.GetCurrentSettlementQuestData();
        var killQuestData = q.QuestData as SettlementKillQuestData;
        if (killQuestData == null)
        {
            Debug.LogError("Current quest is not of type SettlementKillQuestData!");
            return;
        }
        killQuestData.CombatComplete();        
    }
}
