/*
 * Fort-defence quest settings whose save data starts at 0 of 1 and records BattleLocation. It
 * takes an enemy faction only when one is chosen.
 */
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;

[System.Serializable]
[CreateAssetMenu(fileName = "New Settlement Fort Defence Quest", menuName = "Pirates/Quests/Settlement/New Settlement Fort Defence Quest", order = 1)]
public class SettlementFortDefenceQuest : SettlementQuestData
{
    public GameObject MapIconPrefab;
    public LocationID BattleLocation;
    public Factions CustomEnemyFactionType;

    public int NumberOfWaves = 5;

    public override SettlementQuestMissionData CreateNewMissionSaveData()
    {
        var questData = new SettlementFortDefenceQuestData
        {
            CurrentAmount = 0,
            Amount = 1,
            BattleLocation = BattleLocation
        };

        // With None, the save data keeps whatever EnemyFaction it was constructed with.
        if (CustomEnemyFactionType != Factions.None)
        {
            questData.EnemyFaction = CustomEnemyFactionType;
        }

        return questData;
    }
}
