/*
 * Mission record for a chain of deliveries defined by the asset's DeliverLocations, with
 * DeliverIndex marking the current leg. Progress is the count of the item in the ship inventory,
 * refreshed by UpdateQuest until QuestIsComplete is set. ClaimQuest removes the delivered items
 * and moves to the next leg. After the last leg it sends the player back to the quest owner, where
 * a later claim pays the reward. QuestIsComplete switches the icon, progress bar and description
 * between the item and the owner faction.
 */
using I2.Loc;
using System;
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Utility;
using WelbeVel.UI;

namespace WelbeVel.Quests
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
	public class SettlementDeliverQuestData : SettlementQuestMissionData
	{
		[System.Runtime.Serialization.DataMember]
		public int DeliverIndex;
		[NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        protected LocationID[] _requiredLocations;

		public override bool ShowProgressBar													{ get { return !this.QuestIsComplete; } }
		public override bool ShowInActiveQuest													{ get { return (this.LocationID != QuestOwner && !this.QuestIsComplete); } }

		public override Sprite ObjectiveIcon
		{
			get
			{
				if (this.QuestIsComplete)
				{
					return (Sprite)Database.Instance.GetFaction(this.FactionOwner).Icon;
				}
				else
				{
					return Database.Instance.GetItem(this.ItemType).Icon;
				}
			}
		}

		public override LocationID[] GetRequiredLocations()
		{
			// CurrentAmount is refreshed first, so the location appears as soon as the ship
			// inventory holds enough items.
			UpdateQuest();

			if (this.CurrentAmount >= this.Amount || this.QuestIsComplete)
			{
				if (this._requiredLocations == null)
					this._requiredLocations = new LocationID[] { this.LocationID };
				else
					this._requiredLocations[0] = this.LocationID;

				return this._requiredLocations;
			}
			else
			{
				return null;
			}
		}

		public override string GetDescription()
		{
			if (this.QuestIsComplete)
				return ScriptLocalization.Get("Quests/Claim reward");

			return ScriptLocalization.Get("Quests/Deliver Description Structure").Replace("%{ITEM_AMOUNT}", this.Amount.ToString())
							.Replace("%{ITEM_TYPE_SINGULAR_PLURAL}", ScriptLocalization.Get("Resources/Item_" + this.ItemType.ToString() + (this.Amount > 1 ? "_plural" : "_singular")))
													 .Replace("%{LOCATION_NAME}", GetGameplayNames.GetLocationName(this.LocationID));
		}

		public override bool IsQuestIsComplete(LocationID location = LocationID.None)
		{
			if (location == this.LocationID)
				return (this.CurrentAmount >= this.Amount || this.QuestIsComplete);
			else
				return false;
		}

		public override void UpdateQuest(LocationID location = LocationID.None)
		{
			if (!this.QuestIsComplete)
				this.CurrentAmount = (uint)Account.Instance.GetItemCount(InventoryType.ShipInventory, this.ItemType);
		}

		public override bool ClaimQuest(Vector3 UILocation, LocationID location = LocationID.None)
		{
			SettlementDeliverQuest settlementDeliverQuest = this.SettlementQuestData as SettlementDeliverQuest;

			if (settlementDeliverQuest == null)
			{
				this.QuestIsComplete = true;
				return true;
			}

			// Once QuestIsComplete is set, a repeated claim neither takes items nor advances the
			// index.
			if (!this.QuestIsComplete)
			{
				Account.Instance.RemoveInventoryItem(InventoryType.ShipInventory, new InventoryItem(this.ItemType, this.Amount));
				DeliverIndex += 1;
			}

			// Example with three legs: the first claim raises DeliverIndex from 0 to 1, shows leg
			// 0's dialogue and loads leg 1's amount, item and location. The third claim makes
			// DeliverIndex 3, which is not below 3, so the else branch runs.
			if (DeliverIndex < settlementDeliverQuest.DeliverLocations.Length)
			{
				DialogueText.ShowDialogue(settlementDeliverQuest.DeliverLocations[DeliverIndex - 1].DeleverDialogue);
				this.Amount = settlementDeliverQuest.DeliverLocations[DeliverIndex].Amount;
				this.ItemType = settlementDeliverQuest.DeliverLocations[DeliverIndex].ItemType;
				this.LocationID = settlementDeliverQuest.DeliverLocations[DeliverIndex].DeleverLocation;
				this.QuestIsComplete = false;
			}
			else
			{
				if (this.QuestIsComplete && this.LocationID == location)
				{
					return base.ClaimQuest(UILocation, location);
				}
				else if (location == QuestOwner)
				{
					return base.ClaimQuest(UILocation, location);
				}
				else
				{
					// The final leg was delivered away from the owner, so LocationID turns to the
					// owner. The flag stops UpdateQuest, so the next claim there goes through the
					// first branch and pays out.
					DialogueText.ShowDialogue(settlementDeliverQuest.DeliverLocations[DeliverIndex - 1].DeleverDialogue);
					this.LocationID = this.QuestOwner;
					this.QuestIsComplete = true;
				}
			}

			return false;
		}
	}

}
