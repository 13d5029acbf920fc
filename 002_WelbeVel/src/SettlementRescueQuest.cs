/*
 * Rescue-quest settings built on the custom-scene quest: dialogues for the start, end and a
 * conflict, plus merchant and enemy prefabs with placement range, radius and layer mask. Its save
 * data needs a single completion, Amount 1.
 */
using UnityEngine;
using WelbeVel.Quests;

[System.Serializable]
[CreateAssetMenu(fileName = "New Rescue Quest", menuName = "Pirates/Quests/Settlement/New Rescue Quest", order = 1)]
public class SettlementRescueQuest : SettlementCustomScenesQuest
{
    [Header("Combat Dialogues")]
    public DialogueData beginDialogue;
    public DialogueData endDialogue;
    public DialogueData conflictDialogue;

    [Header("Quest")]
    public GameObject merchantPrefab;
    public float maxRange;
    public float radius;
    public LayerMask mask;
    public GameObject enemyPrefab;
    public int enemyAmount;

    public override SettlementQuestMissionData CreateNewMissionSaveData()
    {
        return new SettlementRescueQuestData
        {
            Amount = 1
        };
    }

}
