/*
 * Mission record for a convoy quest whose progress is read from shared PlayerData convoy fields.
 * Until the convoy completes, the required location is the asset's DeliveryLocation.
 * OnQuestTasksComplete switches LocationID to the quest owner, sets the completion flag, stores it
 * in SecurePlayerPrefs and shows the completion dialogue. After that the owner becomes the
 * required location and the description asks the player to claim. Abandoning resets those
 * PlayerData fields and raises the abandon event.
 */
using System;
using UnityEngine;
using I2.Loc;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.Quests
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
	public class SettlementConvoyQuestData : SettlementQuestMissionData
	{
		[NonSerialized]
		[System.Xml.Serialization.XmlIgnore]
		public DialogueData ConvoyCompleteDialogue;
		[System.Xml.Serialization.XmlIgnore]
		protected LocationID[] _locationID;

		public override Sprite ObjectiveIcon
		{
			get
			{
				SettlementConvoyQuest settlementConvuyQuest = this.SettlementQuestData as SettlementConvoyQuest;

				return (Sprite)Database.Instance.GetFaction(settlementConvuyQuest.EnemyFaction).Icon;
			}
		}

		public override bool ShowProgressBar							{ get { return false; } }
		public override bool ShowInActiveQuest							{ get { return false; } }

		public override string GetDescription()
		{
			if (QuestIsComplete)
				return ScriptLocalization.Get("Quests/Claim reward");

			SettlementConvoyQuest settlementConvuyQuest = this.SettlementQuestData as SettlementConvoyQuest;

			return ScriptLocalization.Get("Quests/Convoy Description Structure").Replace("%{LOCATION_NAME}",
				GetGameplayNames.GetLocationName(settlementConvuyQuest.DeliveryLocation));
		}

		public override bool IsQuestIsComplete(LocationID location = LocationID.None)
		{
			// The location argument is ignored; every location gets the same answer.
			return PlayerData.ConvoyQuestComplete;
		}

		public override LocationID[] GetRequiredLocations()
		{
			if (this._locationID == null)
			{
				this._locationID = new LocationID[] { this.LocationID };
			}

			if (PlayerData.ConvoyQuestComplete)
			{
				this._locationID[0] = this.LocationID;
			}
			else
			{
				this._locationID[0] = ((SettlementConvoyQuest)this.SettlementQuestData).DeliveryLocation;
			}

			return this._locationID;
		}

		public override void AbandonQuest()
		{
			// Convoy state is global in PlayerData, so abandoning restores defaults: a health
			// modifier of 1, no ally and no spawns left. Otherwise these values would carry over.
			PlayerData.ConvoyQuestComplete = false;
			PlayerData.ConvoyHealthModifier = 1f;
			PlayerData.CurrentAlly = null;
			PlayerData.RemainingConvoySpawns = 0;

			MissionMap.MissionMapEvents.AbandonConvoyQuest ();
		}

		public override void OnQuestTasksComplete()
		{
			PlayerData.CurrentAlly = null;
			this.LocationID = QuestOwner;
			PlayerData.ConvoyQuestComplete = true;
			SecurePlayerPrefs.SetInt("SettlementConvoyComplete", 1);
			DialogueText.ShowDialogue(this.ConvoyCompleteDialogue);
		}
	}

}
