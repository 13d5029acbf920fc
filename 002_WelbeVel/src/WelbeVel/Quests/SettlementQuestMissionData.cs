/*
 * Base mission record for quests issued by a settlement. It links saved progress to a
 * SettlementQuestData asset loaded from Resources by path. Map-change hooks forward to that asset
 * when it loads, and completion depends on the saved QuestIsComplete flag at the owning location.
 * Claiming hands the asset's reward items to RewardHelper, with the base experience and faction
 * rewards passed as the callback.
 */
using WelbeVel.Pirates.Enums;
using UnityEngine;
using System;
using MissionMap;
using WelbeVel.UI;

namespace WelbeVel.Quests
{
	[Serializable]
	[System.Runtime.Serialization.DataContract]
	public class SettlementQuestMissionData : QuestData
	{
		[NonSerialized]
		[System.Xml.Serialization.XmlIgnore]
		private SettlementQuestData _settlementQuestData;
		[System.Runtime.Serialization.DataMember]
		public string SettlementQuestDataPath;
		[System.Runtime.Serialization.DataMember]
		public Factions FactionOwner;
		[System.Runtime.Serialization.DataMember]
		public LocationID QuestOwner;
		[System.Runtime.Serialization.DataMember]
		public bool QuestIsComplete;

		[System.Xml.Serialization.XmlIgnore]
		public SettlementQuestData SettlementQuestData                  {
			get                                                         {
				// The asset is loaded lazily and cached. The cache is not saved, so after loading
				// a save the first access reloads it from SettlementQuestDataPath. A path with no
				// asset leaves it null, and each later access retries.
				if (this._settlementQuestData == null) {
					this._settlementQuestData = Resources.Load<SettlementQuestData>(SettlementQuestDataPath);
				}
				return this._settlementQuestData;
			}
		}

		public override bool ShowInActiveQuest                          { get { return false; } }

		public override bool IsQuestIsComplete(LocationID location = LocationID.None)
		{
			return (location == this.QuestOwner && this.QuestIsComplete);
		}

		public override string GetDescription()
		{
			return (this.SettlementQuestData != null ? this.SettlementQuestData.ObjectiveDescription : string.Empty);
		}

		public override bool ShowProgressBar							{ get { return true; } }
		public override bool ShowClaimButton							{ get { return true; } }

		public override void AbandonQuest() 
		{

		}

		public override void EnterMissionMap()
		{
			PlayerData.CurrentEnemy = null;
			// This uses Unity object truthiness, so the call is skipped when the asset is missing
			// or destroyed.
			if (SettlementQuestData)
			{
				SettlementQuestData.EnterMissionMap(this);
			}
		}

		public override void EnterBattleMap()
		{
			if (SettlementQuestData)
			{
				SettlementQuestData.EnterBattleMap(this);
			}
		}

		public override void EnterHubMap()
		{
			if (SettlementQuestData)
			{
				SettlementQuestData.EnterHubMap(this);
			}
		}

		public override void OnQuestTasksComplete()
		{

		}

        public override bool ClaimQuest(Vector3 UILocation, LocationID location = LocationID.None)
        {
            if(this.SettlementQuestData != null)
                RewardHelper.ClaimRewards(this.SettlementQuestData.RewardItems, UILocation, () => base.ClaimQuest(UILocation, location));
            else
                base.ClaimQuest(UILocation, location);

            // This returns true without checking the base claim's result.
            return true;
        }
    }
}
