/*
 * Convoy escort quest: LoadMission starts a fresh run, EnterMissionMap restores it from
 * SecurePlayerPrefs and spawns attackers, and EnterBattleMap attaches a QuestConvoyTracker. Convoy
 * health, remaining attacker spawns and the completion flag live both on PlayerData and under
 * three SecurePlayerPrefs keys. The mission map therefore resumes from whatever was last stored
 * under those keys.
 */
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;
using UnityEngine;

namespace WelbeVel.Quests
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Settlement Convoy Quest Data", menuName = "Pirates/Quests/Settlement/Convoy Quest Data", order = 1)]
    public class SettlementConvoyQuest : SettlementQuestData
    {
        [Space]
        [Header("Convoy Quest Data")]
        public LocationID DeliveryLocation;
        public Factions AllyFaction;
        public Factions EnemyFaction;

        public DialogueData ConvoyCompleteDialogue;

        /// <summary>
        /// Number of attacker spawns that a fresh convoy run begins with.
        /// </summary>
        public const int MaxSpawns = 4;

        [Space]
        [Header("Custom ship type")]
        public bool UseCustomShipType;
        public ShipType ShipType;
        
        [Space]
        [Header("Localised name")]
        public bool UseLocalisedName = true;
        public string NameKey = "General/Cargo Ship";

        /// <summary>
        /// Resets the convoy to full health (1), MaxSpawns spawns left and not complete, writing
        /// each value to PlayerData and to SecurePlayerPrefs. It also creates the allied ship at
        /// the account level, passing ShipType only when UseCustomShipType is set.
        /// </summary>
        public override void LoadMission(SettlementQuestMissionData data)
        {
            var convoyData = data as SettlementConvoyQuestData;
            convoyData.ConvoyCompleteDialogue = ConvoyCompleteDialogue;
            data.LocationID = DeliveryLocation;

            if (UseCustomShipType)
            {
                PlayerData.CurrentAlly = new MissionMap.EnemyShipData(Account.Instance.Level, AllyFaction, NameKey, ShipType, UseLocalisedName, true);
            }
            else
            {
                PlayerData.CurrentAlly = new MissionMap.EnemyShipData(Account.Instance.Level, AllyFaction, NameKey, UseLocalisedName, true);
            }

            SecurePlayerPrefs.SetFloat("SettlementConvoyHealth", 1f);
            PlayerData.ConvoyHealthModifier = 1f;

            PlayerData.RemainingConvoySpawns = SettlementConvoyQuest.MaxSpawns;
            SecurePlayerPrefs.SetInt("SettlementConvoyRemainingSpawns", SettlementConvoyQuest.MaxSpawns);

            PlayerData.ConvoyQuestComplete = false;
            SecurePlayerPrefs.SetInt("SettlementConvoyComplete", 0);
        }

        public override void EnterMissionMap(SettlementQuestMissionData data)
        {
            var convoyData = data as SettlementConvoyQuestData;
            convoyData.ConvoyCompleteDialogue = ConvoyCompleteDialogue;

            // A stored 1 means the convoy is already complete, so the method returns before any
            // health check or attacker spawn.
            PlayerData.ConvoyQuestComplete = SecurePlayerPrefs.GetInt("SettlementConvoyComplete", 0) == 1 ? true : false;

            if (PlayerData.ConvoyQuestComplete)
            {
                return;
            }

            // A missing health key reads as 0, so a run without stored health is abandoned the
            // same way as one whose health reached 0.
            PlayerData.ConvoyHealthModifier = SecurePlayerPrefs.GetFloat("SettlementConvoyHealth", 0);
            if (PlayerData.ConvoyHealthModifier <= 0)
            {
                QuestManager.AbandonQuest(QuestManager.GetCurrentSettlementQuestData());
                return;
            }

            // The ally is rebuilt with the same settings only when PlayerData no longer holds one.
            if (PlayerData.CurrentAlly == null)
            {
                if (UseCustomShipType)
                {
                    PlayerData.CurrentAlly = new MissionMap.EnemyShipData(Account.Instance.Level, AllyFaction, NameKey, ShipType, UseLocalisedName, true);
                }
                else
                {
                    PlayerData.CurrentAlly = new MissionMap.EnemyShipData(Account.Instance.Level, AllyFaction, NameKey, UseLocalisedName, true);
                }
            }

            // Attackers are spawned with the stored spawn count; a missing key gives 0.
            PlayerData.RemainingConvoySpawns = SecurePlayerPrefs.GetInt("SettlementConvoyRemainingSpawns", 0);
            MissionMap.MissionMapEvents.SpawnConvoyAttackers(this);
        }

        public override void EnterBattleMap(SettlementQuestMissionData data)
        {
            // Creates a GameObject named after the quest type that carries a QuestConvoyTracker
            // bound to this data.
            var go = new GameObject(GetType().Name, typeof(QuestConvoyTracker));
            go.GetComponent<QuestConvoyTracker>().SetQuestMissionData(data);
        }

        public override SettlementQuestMissionData CreateNewMissionSaveData()
        {
            return new SettlementConvoyQuestData();
        }
    }
}
