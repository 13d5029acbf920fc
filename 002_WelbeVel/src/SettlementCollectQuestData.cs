/*
 * Mission record for a settlement collect quest, built on the custom-scenes record. It fills the
 * objective text's amount, ship and faction placeholders. Once CurrentAmount reaches Amount, the
 * map points at its turn-in location. It spawns its map location only while the quest is not yet
 * complete at its owner.
 */
using I2.Loc;
using System;
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Utility;

[Serializable]
[System.Runtime.Serialization.DataContract]
public class SettlementCollectQuestData : SettlementCustomScenesQuestData
{
	//The amount of enemy ships destroyed to collect item. Not used for item collections.
	[System.Runtime.Serialization.DataMember]
	public uint CurrentEnemyAmount;
	protected LocationID[] _requiredLocations;

	public override string GetDescription()
	{
		// An Amount of 1 picks the singular keys, such as Quests/Ship_singular; 2 or more picks
		// the plural ones.
		return SettlementQuestData.ObjectiveDescription.Replace("%{PICKUP_AMOUNT}", Amount.ToString())
													   .Replace("%{SHIPS_SINGULAR_PLURAL}", ScriptLocalization.Get("Quests/Ship_" + ((Amount > 1) ? "plural" : "singular")))
													   .Replace("%{FACTION_TYPE_SINGULAR_PLURAL}", ScriptLocalization.Get("Quests/Faction_" + this.FactionType.ToString() + ((Amount > 1) ? "_plural" : "_singular")));
	}

	public override LocationID[] GetRequiredLocations()
	{
		// One single-slot array is reused; null is returned while collecting is unfinished, so no
		// required location is shown.
		if (_requiredLocations == null)
			_requiredLocations = new LocationID[1];

		if (this.Amount <= this.CurrentAmount)
		{
			_requiredLocations[0] = this.LocationID;

			return _requiredLocations;
		}

		return null;
	}

	public override void EnterMissionMap()
	{
		if (this.IsQuestIsComplete(this.QuestOwner) == false)
		{
			base.EnterMissionMap();
		}
	}

	public override void EnterBattleMap()
	{
		base.EnterBattleMap();
	}

	public override bool IsQuestIsComplete(LocationID location = LocationID.None)
	{
		if (this.QuestOwner == location && this.CurrentAmount >= this.Amount)
			return true;

		return false;
	}
}
