/*
 * Mission record for a plain kill-count quest, with Amount as the target and CurrentAmount as
 * kills so far. Once the count reaches the target, the quest location becomes the single required
 * location and the quest is complete at its owner. The description and icon use FactionType.
 */
using System;
using UnityEngine;
using WelbeVel.Utility;

namespace WelbeVel.Quests
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SettlementSimpleKillQuestData : SettlementQuestMissionData
	{

        [NonSerialized] [System.Xml.Serialization.XmlIgnore]
        protected LocationID[] _requiredLocations;

		public override Sprite ObjectiveIcon                                                    { get { return (Sprite)Database.Instance.GetFaction(this.FactionType).Icon; } }
		public override bool ShowProgressBar                                                    { get { return true; } }

		public override LocationID[] GetRequiredLocations()
		{
			// One single-slot array is reused on every call; null means no location is required
			// yet, for example at 3 of 5 kills.
			if (this._requiredLocations == null)
				this._requiredLocations = new LocationID[1];

			if (this.Amount <= this.CurrentAmount)                                                 
			{
				this._requiredLocations[0] = this.LocationID;

				return this._requiredLocations;
			}
			else
				return null;
		}

		public override bool IsQuestIsComplete(LocationID location = LocationID.None)
		{
			if (location == this.QuestOwner)
				return this.Amount <= this.CurrentAmount;

			return false;
		}

		public override string GetDescription()
		{
			// An Amount of 1 uses the singular ship and faction keys; larger amounts use the
			// plural ones.
			return I2.Loc.ScriptLocalization.Get("Quests/Defeat Description Structure").Replace("%{SHIP_AMOUNT}", this.Amount.ToString())
													 .Replace("%{SHIPS_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Ship_" + (this.Amount > 1 ? "plural" : "singular")))
													 .Replace("%{FACTION_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Faction_" +  this.FactionType.ToString() + ((this.Amount > 1) ? "_plural" : "_singular")));
		}
	}
}
