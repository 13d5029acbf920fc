/*
 * Mission record for a rescue quest, built on the custom-scenes record. While the quest is
 * incomplete at its owner, entering the mission map spawns the map location. It is then moved to a
 * random position, with 2000 passed as the range. Entering battle resets CurrentAmount to zero, so
 * progress counts only the current battle. Once CurrentAmount reaches Amount, the quest location
 * becomes the required location.
 */
using UnityEngine;
using MissionMap;
using UnityEngine.SceneManagement;
using System;
using WelbeVel.Quests;
using WelbeVel.UI;
using WelbeVel.Pirates.Enums;
using I2.Loc;

[Serializable]
[System.Runtime.Serialization.DataContract]
public class SettlementRescueQuestData : SettlementCustomScenesQuestData
{
    protected LocationID[] _requiredLocations;

    public override string GetDescription()
    {
        return ScriptLocalization.Get(SettlementQuestData.ObjectiveDescription).Replace("%{SHIP_AMOUNT}", Amount.ToString())
                                                     .Replace("%{SHIPS_SINGULAR_PLURAL}", ScriptLocalization.Get("Quests/Ship_" + ((this.Amount > 1 ? "plural" : "singular"))))
													 .Replace("%{FACTION_TYPE_SINGULAR_PLURAL}", ScriptLocalization.Get("Quests/Faction_" + this.FactionType.ToString() + ((this.Amount > 1) ? "_plural" : "_singular")));
    }

    public override LocationID[] GetRequiredLocations()
    {
        if (_requiredLocations == null)
            _requiredLocations = new LocationID[1];

        if(this.Amount <= this.CurrentAmount)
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
			// This depends on base.EnterMissionMap having just assigned _mapLocation from the
			// asset.
			this._mapLocation.MoveToRandomPosition(2000, false);
		}
    }

    public override void EnterBattleMap()
    {
        base.EnterBattleMap();
        CurrentAmount = 0;
    }

    public override bool IsQuestIsComplete(LocationID location = LocationID.None)
    {
        if (QuestOwner == location && this.CurrentAmount >= this.Amount)
            return true;

        return false;
    }
}
