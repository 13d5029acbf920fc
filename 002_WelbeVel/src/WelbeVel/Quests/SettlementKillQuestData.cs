/*
 * Mission record for a quest to defeat a set of enemy ships. ShipsIds holds the indices of ships
 * still to beat and is the saved progress; GenerateEnemyShipData builds EnemyShipData at runtime.
 * StartCombat remembers the chosen index and hands that ship's data to the combat start event.
 * CombatComplete then removes the index from ShipsIds, so the calls must come in that order. The
 * quest is complete at its owner once ShipsIds is empty, and UpdateQuest derives CurrentAmount
 * from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Quests
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SettlementKillQuestData : SettlementQuestMissionData
    {
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
		public GameObject QuestBehaviourInstance;
		[NonSerialized]
		[System.Xml.Serialization.XmlIgnore]
		public MissionMap.SettlementMissionLocationGroup EnemyLocations;
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
		public MissionMap.EnemyShipData[] EnemyShipData;
        [System.Runtime.Serialization.DataMember]
		public List<int> ShipsIds = new List<int>();
        /// <summary>
        /// StartCombat sets this field and CombatComplete reads it.
        /// </summary>
        private int currentEnemyIndex;
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        protected LocationID[] _requiredLocations;

		public override Sprite ObjectiveIcon												{ get { return Database.Instance.GetQuestIcon(Quests.QuestType.Custom); } }
		public override bool ShowProgressBar												{ get { return true; } }

		public override bool IsQuestIsComplete(LocationID location = LocationID.None)
        {
            if(location == QuestOwner)
                return ShipsIds.Count == 0;

            return false;
        }

        public override void UpdateQuest(LocationID location = LocationID.None)
        {
            // For example, Amount 5 with 2 ids left gives 3. ShipsIds must not hold more than
            // Amount entries, since the uint subtraction would wrap.
            CurrentAmount = Amount - (uint)ShipsIds.Count;
        }

        public override string GetDescription()
        {
            // The text counts the remaining ships rather than Amount, so it shrinks as ships are
            // defeated.
            return I2.Loc.ScriptLocalization.Get("Quests/Defeat Description Structure").Replace("%{SHIP_AMOUNT}", ShipsIds.Count.ToString())
                                                     .Replace("%{SHIPS_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Ship_" +  (ShipsIds.Count > 1 ? "plural" : "singular")))
													 .Replace("%{FACTION_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Faction_" +  this.FactionType.ToString() + (ShipsIds.Count > 1 ? "_plural" : "_singular")));
                                                     
        }

        public override void AbandonQuest()
        {
            if (QuestBehaviourInstance != null)
                QuestBehaviourInstance.SetActive(false);
			if (EnemyLocations != null)
				EnemyLocations.DisableLocations(new List<int>());
		}

        public override LocationID[] GetRequiredLocations()
        {
            if (_requiredLocations == null)
                _requiredLocations = new LocationID[1];

            if (ShipsIds.Count == 0)
            {
                _requiredLocations[0] = this.LocationID;

                return _requiredLocations;
            }
            else
                return null;
        }

        public void StartCombat(int shipIndex)
        {
            currentEnemyIndex = shipIndex;
            PlayerData.CurrentEnemy = this.EnemyShipData[shipIndex];
            MissionMap.MissionMapEvents.StartCombatData(this.EnemyShipData[shipIndex]);
        }

        public void GenerateEnemyShipData(bool hardEnemy)
        {
            // Data already generated for exactly Amount ships is kept, so repeated calls keep the
            // same enemies; any other length regenerates all of them.
            if(this.EnemyShipData != null && this.EnemyShipData.Length == this.Amount)
            {
                return;
            }

            this.EnemyShipData = new MissionMap.EnemyShipData[this.Amount];

            for (int f = 0; f < EnemyShipData.Length; f++)
            {
                // Each ship is at the player's level, plus 5 when hardEnemy is set; for example,
                // level 10 gives 15.
                this.EnemyShipData[f] = new MissionMap.EnemyShipData(Account.Instance.Level + (hardEnemy ? 5 : 0), this.FactionType);
            }
        }

        public void CombatComplete()
        {
            int shipIndex = -1;
			// The match is on the stored index value, not the list position. The result is -1 when
			// no StartCombat preceded the call or that ship was already removed.
			shipIndex = ShipsIds.FindIndex(x => { return x == this.currentEnemyIndex; });

            if (shipIndex == -1)
            {
                Debug.LogError("Enemy ship index not found!");
                return;
            }

            this.ShipsIds.RemoveAt(shipIndex);
        }
    }
}
