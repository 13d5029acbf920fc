/*
 * Rewards one random sail through FlagsTreasure's flag logic, with its own display name, save key
 * and debug output.
 */
using UnityEngine;
using I2.Loc;

namespace WelbeVel.MiniGames.Treasury
{
	public class SailsTreasure : FlagsTreasure {

		public override string Name{
			get{
				return ScriptLocalization.Get("TreasureChest/Sails");
			}
		}
		public static string ItemName{
			get{
				return ScriptLocalization.Get("TreasureChest/Sails");
			}
		}
		/// <summary>
		/// This key keeps sail unlocks in their own saved entry.
		/// </summary>
		protected override string SaveID{
			get{
				return "SailsUnlocks";
			}
		}

		/// <summary>
		/// The gold argument is ignored: the method picks a sail, prepares it with InitFlag and
		/// returns the fixed value, so _currentFlag is set before it is used.
		/// </summary>
		public override int AssignValue (int gold)
		{
			// Random.Range with ints excludes the upper bound, so with 10 sails the index is 1 to
			// 9.
			int index = Random.Range (1, Singleton<Database>.Instance.Sails.Count);
			// The entry at index 0 is never picked, so a list with one sail gives Random.Range(1,
			// 1).
			_currentFlag = Singleton<Database>.Instance.Sails [index];
			Singleton<Database>.Instance.InitFlag (_currentFlag);
			return GetFixedValue ();
		}

		public override void DebugContent ()
		{
			Debug.Log ("Sail: " + _currentFlag.ID);
		}

	}
}
