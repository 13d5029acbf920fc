using MissionMap;
using UnityEngine;
using System;

namespace WelbeVel.Quests
{
	/// <summary>
	/// Base record for every saved quest. Only the DataMember fields are persisted. The virtual
	/// members are defaults that each quest type overrides.
	/// </summary>
	[Serializable]
	[System.Runtime.Serialization.DataContract]
    public class QuestData : WelbeVel.Tools.CloneBaseObject
    {
		[System.Runtime.Serialization.DataMember]
		public string					Description;							//The description of this quest.
		[System.Runtime.Serialization.DataMember]
		public QuestType				QuestType;							//The type of quest - Story, Kill, Collect
		[System.Runtime.Serialization.DataMember]
		public uint						Amount;								//The amount of items to complete in this quest.
		[System.Runtime.Serialization.DataMember]
		public Pirates.Enums.Factions	FactionType;						//If The quest is a faction kill or convoy quest, this will determine the faction the quest is for. Colonists or Market Traders ect...
		[System.Runtime.Serialization.DataMember]
		public ItemType					ItemType;							//The item that is required to complete the quest - Kegs, Cloth
		[System.Runtime.Serialization.DataMember]
		public LocationID				LocationID;                         //Location ID of where this quest can be turned in and where the enemies will spawn.

		//Reward Information
		//Inventory type where the reward of the quest will go.
		[System.Runtime.Serialization.DataMember]
		public InventoryType		RewardInventory;  

		//The amount of times this objective has been accomplished
		[System.Runtime.Serialization.DataMember]
		public uint					CurrentAmount;

		//Reward properties
		[System.Runtime.Serialization.DataMember]
		public uint					Experience;
		[System.Runtime.Serialization.DataMember]
		public uint					Reward;
		[System.Runtime.Serialization.DataMember]
		public ItemType				RewardType;
		[System.Runtime.Serialization.DataMember]
		public bool					Actived;

		[System.Runtime.Serialization.DataMember]
		public FactionReward[] FactionRewards;

		public QuestData()
		{
		}

		public virtual Sprite ObjectiveIcon															{ get { return null; } }
		public virtual bool ShowInActiveQuest														{ get { return true; } }
		public virtual string GetDescription()														{ return Description; }
		public virtual void UpdateQuest(LocationID location = LocationID.None)						{ }
		/// <summary>
		/// The base record never reports itself complete.
		/// </summary>
		public virtual bool IsQuestIsComplete(LocationID location = LocationID.None)				{ return false; }

		public virtual bool ShowProgressBar															{ get { return true; } }
		public virtual bool ShowClaimButton															{ get { return false; } }
		public virtual bool ShowAbandonQuestButton													{ get { return true; } }

		/// <summary>
		/// Null means there is no place the player has to visit right now.
		/// </summary>
		public virtual LocationID[] GetRequiredLocations()											{ return null; }
		public virtual void AbandonQuest()															{ }
		public virtual void OnQuestTasksComplete()													{ }

		public virtual void EnterMissionMap()														{ }
		public virtual void EnterBattleMap()														{ }
		public virtual void EnterHubMap()															{ }

		/// <summary>
		/// Returns an empty string when no settlement matches LocationID.
		/// </summary>
		public virtual string GetLocationText()														{ var settlement = Database.Instance.GetSettlement(this.LocationID); return (settlement != null ? I2.Loc.ScriptLocalization.Get(settlement.Name) : string.Empty); }

		/// <summary>
		/// Grants experience, and faction goodwill when FactionRewards is set. Goodwill is saved
		/// straight away so it survives a restart.
		/// </summary>
		public virtual bool ClaimQuest(Vector3 UILocation, LocationID location = LocationID.None)
		{
			Account.Instance.GainExperience((int)Experience, false, false);

			if (this.FactionRewards != null)
			{
				NationsManager.AddAffinity(this.FactionRewards);
				NationsManager.Save();
			}

			// The base claim always succeeds.
			return true;
		}
	}
}
