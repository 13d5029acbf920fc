/*
 * Rewards one random ship skin. AssignValue picks a skin from the database, and GetTreasury
 * appends that skin's ID to a list of strings that is XML-serialized in SecurePlayerPrefs under
 * SaveID. Icon, AmountText, DebugContent and Duplicate all read _currentSkin, so they need a skin
 * to be assigned first.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeVel.Serialize;
using I2.Loc;

namespace WelbeVel.MiniGames.Treasury
{
	public class SkinsTreasure : TreasureItem {
		
		protected Database.Skin _currentSkin;
		
		[SerializeField]
		protected GameObject _cardPrefab;
		[SerializeField,Header("Card info")]
		protected Vector4 _cardHDRIColor = new Vector4(4.39f, 2.97f, 7.08f, 3.48f);
		
		public override string Name{
			get{
				return ScriptLocalization.Get("TreasureChest/Skins");
			}
		}
		public static string ItemName{
			get{
				return ScriptLocalization.Get("TreasureChest/Skins");
			}
		}

		/// <summary>
		/// It is virtual so that a subclass can store its unlocks under a different key.
		/// </summary>
		protected virtual string SaveID{
			get{
				return "SkinUnlocks";
			}
		}

		public override Sprite Icon{
			get{
				return _currentSkin.Icon;
			}
		}

		public override string AmountText{
			get{
				return _currentSkin.ShipClass.ToString();
			}
		}
		public override Vector4 CardHDRIColor{
			get{
				return _cardHDRIColor;
			}
		}
		public override GameObject CardPrefab{
			get{
				return _cardPrefab;
			}
		}

		public override void GetTreasury ()
		{
			// If no skin has been chosen yet, one is picked here; the gold argument plays no part.
			if (_currentSkin == null) {
				AssignValue (0);
			}
			// When the key is missing, an empty string is passed to the deserializer, and a null
			// result becomes an empty list on the next line.
			List<string> skins = SerializeToString.XmlDeserializeFromString<List<string>> (SecurePlayerPrefs.GetString (SaveID, string.Empty));
			if (skins == null) skins = new List<string> ();
			// The ID is added without checking whether it is already in the list.
			skins.Add (_currentSkin.ID);
			SecurePlayerPrefs.SetString (SaveID, SerializeToString.XmlSerializeToString (skins));
		}

		public override int AssignValue (int gold)
		{
			// Random.Range with ints excludes the upper bound, so with 10 skins the index is 0 to
			// 9.
			int index = Random.Range (0, Singleton<Database>.Instance.Skins.Count);
			_currentSkin = Singleton<Database>.Instance.Skins [index];
			return GetFixedValue ();
		}

		public override void DebugContent ()
		{
			Debug.Log ("Skin: " + _currentSkin.ID);
		}
		
		public override bool Duplicate (TreasureItem item)
		{
			// The cast requires item to be a SkinsTreasure; any other type throws
			// InvalidCastException.
			return _currentSkin.ID == ((SkinsTreasure)item)._currentSkin.ID;
		}
		/// <summary>
		/// Every skin reports 250, whichever one was picked.
		/// </summary>
		public override int GetFixedValue ()
		{
			return 250;
		}
	}
}
