/*
 * Abstract ScriptableObject base for chest rewards. It holds inspector-set rarity, weight, cap and
 * colour, and its virtual defaults (empty name, no icon, zero amount, a fixed value of -1) are
 * overridden by subclasses. AssignValue chooses the content and GetTreasury grants it.
 */
using UnityEngine;
using System;

namespace WelbeVel.MiniGames.Treasury{
	[System.Serializable]
	public abstract class TreasureItem:ScriptableObject, IRarity, ICloneable {
		
		[SerializeField,Header("Treasure info")]
		protected int _rarity = 10;
		[SerializeField]
		protected int _weight = 25;
		/// <summary>
		/// The Range attribute limits the value only in the Inspector.
		/// </summary>
		[SerializeField,Range(0,1)]
		protected float _cap = 1;

		[SerializeField]
		protected Color _color = Color.white;

		public int Rarity {
			get {
				return _rarity; 
			}
		}
		public virtual int Weight{
			get{
				return _weight;
			}
		}
		public virtual float Cap{
			get{
				return _cap;
			}
		}
		public virtual string Name{
			get{
				return string.Empty;
			}
		}
		/// <summary>
		/// A static member cannot be overridden, so subclasses hide it with their own ItemName.
		/// </summary>
		public static string ItemName{
			get{
				return string.Empty;
			}
		}
		public virtual Sprite Icon{
			get{
				return null;
			}
		}
		public virtual int Amount{
			get{
				return 0;
			}
		}
		public virtual string AmountText{
			get{
				return string.Empty;
			}
		}
		public virtual Color Color{
			get{
				return _color;
			}
		}
		public virtual Vector4 CardHDRIColor{
			get{
				return Vector4.one;
			}
		}
		public virtual GameObject CardPrefab{
			get{
				return null;
			}
		}


		public bool IsRandomItem {
			get {
				return true;
			}
		}

		public virtual void GetTreasury ()
		{
		}

		public virtual int AssignValue (int gold)
		{
			return 0;
		}

		public virtual void DebugContent ()
		{
		}

		public virtual void SetDataBasedOnChest (TreasureChest chest)
		{
		}
		public object Clone ()
		{
			// This is a shallow copy, so reference fields such as a chosen skin are shared with
			// the original.
			return this.MemberwiseClone ();
		}

		public virtual bool Duplicate (TreasureItem item)
		{
			// Unless a subclass overrides it, any two items count as duplicates.
			return true;
		}
		public virtual int GetFixedValue(){
			return -1;
		}

	}
	
}
