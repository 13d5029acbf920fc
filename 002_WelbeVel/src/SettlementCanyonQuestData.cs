using UnityEngine;
using MissionMap;
using WelbeVel.Pirates.Enums;
using System;

[Serializable]
[System.Runtime.Serialization.DataContract]
public class SettlementCanyonQuestData : SettlementCustomScenesQuestData
{
	[NonSerialized]
	[System.Xml.Serialization.XmlIgnore]
	private Factions _enemyFaction;
	/// <summary>
	/// Not serialized, so a record loaded from a save reads the faction of its canyon quest
	/// instead of the one set at creation.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public Factions EnemyFaction
	{
		get
		{
			SettlementCanyonQuest canyonQuest = this.SettlementQuestData as SettlementCanyonQuest;
			return _enemyFaction == Factions.None && canyonQuest != null ? canyonQuest.EnemyFaction : _enemyFaction;
		}
		set { _enemyFaction = value; }
	}

	/// <summary>
	/// Once the quest is complete for its owner, the canyon battle scene is no longer set up.
	/// </summary>
	public override void EnterBattleMap()
	{
		if (this.IsQuestIsComplete(this.QuestOwner) == false)
		{
			base.EnterBattleMap();
		}
	}

	public override void EnterMissionMap()
	{
		if (this.IsQuestIsComplete(this.QuestOwner) == false)
		{
			base.EnterMissionMap();
		}
	}

	/// <summary>
	/// Completion counts only when asked for the owner location.
	/// </summary>
	public override bool IsQuestIsComplete(LocationID location = LocationID.None)
	{
		if (QuestOwner == location && this.CurrentAmount >= this.Amount)
			return true;

		return false;
	}
}
