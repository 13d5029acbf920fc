/*
 * Inspector settings for a custom-scene quest in which pickups are collected while enemies appear.
 * CreateNewMissionSaveData turns the pickup and enemy counts into the starting save-data counters.
 */
using UnityEngine;
using WelbeVel.Quests;

[System.Serializable]
[CreateAssetMenu(fileName = "Settlement Collect Quest", menuName = "Pirates/Quests/Settlement/Collect Quest", order = 1)]
public class SettlementCollectQuest : SettlementCustomScenesQuest
{
    [Header("Combat Dialogues")]
    public DialogueData beginDialogue;
    public DialogueData endDialogue;

    [Header("Quest")]
    [Space(10f)]
    public GameObject[] pickupPrefabs;
    public int pickupAmount;
    public int iconIndex;
    public float maxRange;
    public float radius;
    public float secondsToCollect;
    public LayerMask mask;
    public GameObject enemyPrefab;
    public int enemyAmount;

    /// <summary>
    /// Progress starts at zero and both targets come from the inspector, so pickupAmount 5 and
    /// enemyAmount 3 give Amount 5 and CurrentEnemyAmount 3.
    /// </summary>
    public override SettlementQuestMissionData CreateNewMissionSaveData()
    {
       return new SettlementCollectQuestData()
       {
            CurrentAmount = 0,
            CurrentEnemyAmount = (uint)enemyAmount,
            Amount = (uint)pickupAmount
        };
    }

}
