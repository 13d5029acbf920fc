/*
 * Kill quest with a fixed target. LoadMission stores EnemyFaction and Amount on the save data, and
 * EnterBattleMap adds a QuestKillTracker that counts kills of that faction.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;

namespace WelbeVel.Quests
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Settlement Simple Kill Quest Data", menuName = "Pirates/Quests/Settlement/Simple Kill Quest", order = 1)]
    public class SettlementSimpleKillQuest : SettlementQuestData
    {
        [Header("Kill Simple Quest Data")]
        public bool UseCustomDescription;
        public Factions EnemyFaction;
        [Space]
        public uint Amount = 3;

        public override string ObjectiveDescription
        {
            get
            {
                // With UseCustomDescription, the inspector term is used as it stands.
                if (UseCustomDescription)
                {
                    return ScriptLocalization.Get(this._objectiveDescription);
                }

                // Otherwise the defeat template is filled. Amount 3 picks Quests/Ship_plural and
                // the faction's _plural term, while Amount 1 picks the _singular ones.
                return ScriptLocalization.Get("Quests/Defeat Description Structure").
                Replace("%{SHIP_AMOUNT}", Amount.ToString()).
                Replace("%{SHIPS_SINGULAR_PLURAL}", ScriptLocalization.Get("Quests/Ship_" + (Amount > 1 ? "plural" : "singular"))).
                Replace("%{FACTION_TYPE_SINGULAR_PLURAL}", ScriptLocalization.Get("Quests/Faction_" + EnemyFaction.ToString() + (Amount > 1 ? "_plural" : "_singular")));
            }

        }

        public override SettlementQuestMissionData CreateNewMissionSaveData()
        {
            return new SettlementSimpleKillQuestData();
        }

        public override void LoadMission(SettlementQuestMissionData data)
        {
            data.FactionType = EnemyFaction;
            data.Amount = Amount;
        }

        /// <summary>
        /// The tracker counts kills only against the FactionType already on the data, which
        /// LoadMission sets.
        /// </summary>
        public override void EnterBattleMap(SettlementQuestMissionData data)
        {
            var go = new GameObject(GetType().Name, typeof(QuestKillTracker));
            go.GetComponent<QuestKillTracker>().SetQuestMissionData(data);
        }
    }
}
