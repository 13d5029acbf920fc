/*
 * Kill quest that places enemy ships from a SettlementMissionLocationGroup prefab on the mission
 * map. LoadMission seeds one ship ID per location, and each map entry creates a
 * SettlementKillQuestBehaviour that routes location entry and mission completion to the save data.
 */
using MissionMap;
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;

namespace WelbeVel.Quests
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Settlement Kill Quest Data", menuName = "Pirates/Quests/Settlement/Kill Quest", order = 1)]
    public class SettlementKillQuest : SettlementQuestData
    {
        [Header("Kill Quest Data")]
        public SettlementMissionLocationGroup EnemyLocationsPrefab;
        public Factions EnemyFaction;
        public bool HardEnemy;

       

        public override SettlementQuestMissionData CreateNewMissionSaveData()
        {
            var questData = new SettlementKillQuestData();
            return questData;
        }

        /// <summary>
        /// With a prefab Amount of 3, the IDs 0, 1 and 2 are appended to ShipsIds and the target
        /// Amount becomes 3.
        /// </summary>
        public override void LoadMission(SettlementQuestMissionData data)
        {
            var killQuestData = data as SettlementKillQuestData;

            var amount = EnemyLocationsPrefab.Amount;
            for (var i = 0; i < amount; i++)
            {
                killQuestData.ShipsIds.Add(i);
            }

            killQuestData.FactionType = EnemyFaction;
            killQuestData.Amount = (uint)amount;
        }

        public override void EnterMissionMap(SettlementQuestMissionData data)
        {
            var killQuestData = data as SettlementKillQuestData;
            // When no ship IDs remain, nothing is spawned on the map.
            if(killQuestData.ShipsIds.Count <= 0)
            {
                return;
            }    

            killQuestData.QuestBehaviourInstance = new GameObject("SettlementKillQuest Behaviour", typeof(SettlementKillQuestBehaviour));
            killQuestData.GenerateEnemyShipData(HardEnemy);
            // The location group is instantiated at the world origin and handed the remaining IDs
            // through DisableLocations.
            killQuestData.EnemyLocations = GameObject.Instantiate(EnemyLocationsPrefab, Vector3.zero, Quaternion.identity, null).GetComponent<SettlementMissionLocationGroup>();
            killQuestData.EnemyLocations.DisableLocations(killQuestData.ShipsIds);           
        }

        public override void EnterBattleMap(SettlementQuestMissionData data)
        {
            var killQuestData = data as SettlementKillQuestData;

            // The battle map gets its own behaviour object so that the mission-complete event
            // reaches CombatComplete.
            killQuestData.QuestBehaviourInstance = new GameObject("SettlementKillQuest Behaviour", typeof(SettlementKillQuestBehaviour));
        }
    }
}
