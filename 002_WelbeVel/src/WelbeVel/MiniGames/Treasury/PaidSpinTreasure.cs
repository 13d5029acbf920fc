/*
 * Grants premium wheel spins by reading the stored spin count, adding this reward's amount,
 * refreshing any spin display in the scene and then saving.
 */
using UnityEngine;
using I2.Loc;

namespace WelbeVel.MiniGames.Treasury
{
	public class PaidSpinTreasure : FreeSpinTreasure
	{
		public override string Name{
			get{
				return ScriptLocalization.Get("Header/FreePremiumSpins");
			}
		}
		public static string ItemName{
			get{
				return ScriptLocalization.Get("Header/FreePremiumSpins");
			}
		}
		
		public override void GetTreasury ()
		{
			int paidSpins = SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 2);
			// Mathf.Max sets a floor of one spin: an _amount of 0 adds 1, and an _amount of 3 adds
			// 3.
			paidSpins += Mathf.Max(_amount, 1);
			SecurePlayerPrefs.SetInt("SpinTheWheel_IAPSpins", paidSpins);
			PaidSpin spin = GameObject.FindObjectOfType<PaidSpin>();
			if (spin != null) spin.LoadSpin();
			SecurePlayerPrefs.Save();
		}
		
	}
}
