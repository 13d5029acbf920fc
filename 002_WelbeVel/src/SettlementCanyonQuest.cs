/*
 * A ScriptableObject asset for a canyon settlement quest; for each new mission record it copies
 * its enemy faction and enemy count into a SettlementCanyonQuestData.
 */
using UnityEngine;
using MissionMap;
using WelbeVel.Pirates.Enums;
using System;

[Serializable]
[CreateAssetMenu(fileName = "New Settlement Canyon Quest", menuName = "Pirates/Quests/Settlement/New Settlement Canyon Quest", order = 1)]
public class SettlementCanyonQuest : SettlementCustomScenesQuest
{
	public Factions EnemyFaction;
	public int NumberOfEnemies = 15;

	public override WelbeVel.Quests.SettlementQuestMissionData CreateNewMissionSaveData()
	{
		return new SettlementCanyonQuestData()
		{
			EnemyFaction = EnemyFaction,
			Amount = (uint)NumberOfEnemies,
		};
	}
}
