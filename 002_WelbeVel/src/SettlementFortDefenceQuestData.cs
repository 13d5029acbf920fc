/*
 * Mission record for a fort defence quest; battle entry goes straight to the quest asset. On
 * entering the mission map it may spawn the asset's icon prefab, but only if no icon exists and
 * the quest is incomplete at its owner. The icon goes at a random nav-mesh point, with 200 as the
 * range, around the map location whose ID equals BattleLocation. The enemy faction is the asset's
 * custom faction when one is set. Otherwise it is the owner nation's first at-war faction.
 * Abandoning the quest hides the icon.
 */
using WelbeVel.Quests;
using System.Collections.Generic;
using WelbeVel.Pirates.Enums;
using UnityEngine;
using System;
using MissionMap;
using System.Linq;

[Serializable]
[System.Runtime.Serialization.DataContract]
public class SettlementFortDefenceQuestData : SettlementQuestMissionData
{
    /// <summary>
    /// The spawned icon is not saved; while it is non-null, EnterMissionMap will not spawn a second
    /// one.
    /// </summary>
    [NonSerialized]
    [System.Xml.Serialization.XmlIgnore]
    private GameObject MapLocationIcon;
    [System.Runtime.Serialization.DataMember]
    public LocationID BattleLocation;
	
	//This will be set to the first Settlement your Faction is at war with.
    [NonSerialized]
    [System.Xml.Serialization.XmlIgnore]
    protected Factions _Enemyfaction;
    [System.Xml.Serialization.XmlIgnore]
    public Factions EnemyFaction
    {
        get
        {
			if (this._Enemyfaction == Factions.None)
			{
				// First throws InvalidOperationException if the owner's nation has no AtWarWith
				// relation. The result is cached until the setter changes it.
				this._Enemyfaction = Database.Instance.SettlementData.GetNationsInfo(this.FactionOwner).Relations.First(x => { return x.RelationType == RelationType.AtWarWith; }).Faction;

				return this._Enemyfaction;
			}
			else
				return this._Enemyfaction;
        }
        set { this._Enemyfaction = value; }
    }

	public override void EnterBattleMap()
	{
		if (SettlementQuestData)
		{
			SettlementQuestData.EnterBattleMap(this);
		}
	}

    public override void AbandonQuest()
    {
        if (MapLocationIcon != null)
            MapLocationIcon.SetActive(false);

		base.AbandonQuest();
    }

	public override void EnterMissionMap()
	{

		//Only show quest icon if quest has not been completed yet
		if (MapLocationIcon == null && !IsQuestIsComplete(QuestOwner))
		{
			SettlementFortDefenceQuest settlementCustomQuest = this.SettlementQuestData as SettlementFortDefenceQuest;

			if (settlementCustomQuest.CustomEnemyFactionType != Factions.None)
			{
				this._Enemyfaction = settlementCustomQuest.CustomEnemyFactionType;
			}

			List<MapLocation> locations = UnityEngine.Object.FindObjectsOfType<MapLocation>().ToList();

			//Get our location icon
			MapLocation myLoc = locations.Find(x => { return x.LocationID == BattleLocation; });

			//Check its not null
			if (myLoc != null)
			{

				Transform trans = myLoc.transform;
				MapLocationIcon = GameObject.Instantiate(((SettlementFortDefenceQuest)SettlementQuestData).MapIconPrefab) as GameObject;
				MapLocationCustomScenes mapLocation = MapLocationIcon.GetComponent<MapLocationCustomScenes>();
				mapLocation.radiusMultiplier = 2;
				mapLocation.SetUIInfo(new CustomSettlementQuestUIInfo(SettlementQuestData));

				MapLocationIcon.transform.position = MapLocationCustomScenes.GetRandomNavMeshLocation(trans.position, 200);
			}
		}
	}

    public override bool IsQuestIsComplete(LocationID location = LocationID.None)
    {
		if (location == this.QuestOwner)
			return this.CurrentAmount >= this.Amount;

        return false;
    }
}
