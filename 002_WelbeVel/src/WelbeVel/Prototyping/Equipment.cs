/*
 * Holds a list of equipped items and hands that same list to one callback after each addition or
 * successful removal. RandomizeItems fills the list with random test items through EquipItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace WelbeVel.Prototyping
{
	public class Equipment : MonoBehaviour
	{
		public System.Action<List<EquipmentItem>> OnEquipmentChange;

		public List<EquipmentItem> Equiped = new List<EquipmentItem> ();

		[ContextMenu("Randomize Items")]
		public void RandomizeItems()
		{
			// Clearing does not raise OnEquipmentChange; only the EquipItem calls below do, once
			// per item.
			Equiped.Clear ();
			for (int i = 0; i < 6; i++)
			{
				EquipmentItem en = new EquipmentItem ();
				// Integer Random.Range leaves out its upper bound, so tier is 1–4, rarity is cast
				// from 1–9 and level is 1–199.
				en.ItemTier = UnityEngine.Random.Range (1, 5);
				en.Rarity = (ItemRarity) UnityEngine.Random.Range (1, 10);
				en.CurrentLevel = UnityEngine.Random.Range (1, 200);
				en.Slot = EquipmentSlot.Cannon;
				en.DoUpdate ();
				this.EquipItem (en);
			}

			for (int i = 0; i < 1; i++)
			{
				EquipmentItem en = new EquipmentItem ();
				en.ItemTier = UnityEngine.Random.Range (1, 5);
				en.Rarity = (ItemRarity) UnityEngine.Random.Range (1, 10);
				en.CurrentLevel = UnityEngine.Random.Range (1, 200);
				en.Slot = EquipmentSlot.Hull;
				en.DoUpdate ();
				this.EquipItem (en);
			}
			for (int i = 0; i < 4; i++)
			{
				EquipmentItem en = new EquipmentItem ();
				en.ItemTier = UnityEngine.Random.Range (1, 5);
				en.Rarity = (ItemRarity) UnityEngine.Random.Range (1, 10);
				en.CurrentLevel = UnityEngine.Random.Range (1, 200);
				en.Slot = EquipmentSlot.Sail;
				en.DoUpdate ();
				this.EquipItem (en);
			}
		}

		public bool EquipItem(EquipmentItem item)
		{
			// There is no duplicate or slot check, so this always succeeds.
			Equiped.Add (item);
			if (OnEquipmentChange != null)
			{
				OnEquipmentChange (Equiped);	
			}

			return true;
		}

		public bool UnequipItem(EquipmentItem item)
		{
			// Listeners are told only when List.Remove actually found the item.
			bool r = Equiped.Remove (item);
			if (r && OnEquipmentChange != null)
			{
				OnEquipmentChange (Equiped);	
			}
			return r;
		}

		public List<EquipmentItem> GetEquipment()
		{
			// Returns the live list, not a copy, so changes made by callers alter the equipment
			// without raising the event.
			return Equiped;
		}
	}
}
