/*
 * Mission record that, on entering the mission map, spawns its own copy of the quest asset's map
 * location prefab. The copy gets the quest's UI info and scene list and is moved near another
 * location when the asset names one. The copy is destroyed when the quest is abandoned.
 */
using MissionMap;
using System;
using WelbeVel.Quests;

[Serializable]
[System.Runtime.Serialization.DataContract]
public class SettlementCustomScenesQuestData : SettlementQuestMissionData
{
	/// <summary>
	/// The spawned map location is runtime-only and not saved, so EnterMissionMap rebuilds it; it
	/// may be null when AbandonQuest runs.
	/// </summary>
	[NonSerialized]
	[System.Xml.Serialization.XmlIgnore]
	protected MapLocationCustomScenes _mapLocation;

	public override void EnterMissionMap()
	{
		base.EnterMissionMap();

		SettlementCustomScenesQuest settlementCustomQuest = this.SettlementQuestData as SettlementCustomScenesQuest;

		if (settlementCustomQuest != null)
		{
			this._mapLocation = UnityEngine.Object.Instantiate(settlementCustomQuest.MapLocation);
			this._mapLocation.SetUIInfo(new CustomSettlementQuestUIInfo(this.SettlementQuestData));
			this._mapLocation.Scenes = settlementCustomQuest.Scenes;

			if (settlementCustomQuest.NearLocation != LocationID.None)
			{
				this._mapLocation.MoveNearLocation(settlementCustomQuest.NearLocation, settlementCustomQuest.DistanceFromLocation);
			}
		}
	}

	public void SetMapLocation(MapLocationCustomScenes map)
	{
		this._mapLocation = map;
	}

	public override void AbandonQuest()
	{
		base.AbandonQuest();

		if (this._mapLocation != null)
		{
			UnityEngine.Object.Destroy(this._mapLocation.gameObject);
		}
	}
}
