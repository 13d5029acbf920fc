/*
 * Defines a quest reward asset that grants free spins on the daily wheel. Both claim methods end
 * in the overload that takes an amount. That overload adds the spins to a live DailySpin object
 * when one is found in the scene and saves through it. Otherwise it edits the stored spin count
 * directly. It then schedules the completion callback.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.SpinTheWheel;
using System;
using WelbeVel.Quests;
using I2.Loc;

[Serializable]
[CreateAssetMenu(fileName = "Daily Spin Reward", menuName = "Warships/Rewards/DailySpinReward")]
public class DailySpinReward : QuestReward
{

	[SerializeField]
	protected Sprite _sprite;
	[TermsPopup]
	[SerializeField]
	protected string _name = "Daily Spins/Free Spin Reward";
	[SerializeField]
	protected int _amount = 1;

	public override string Key
	{
		get
		{
			return "DailySpin";
		}
	}

	public override string Name
	{
		get
		{
			return ScriptLocalization.Get(_name);
		}
	}

	public override string Amount
	{
		get
		{
			return _amount.ToString();
		}
	}

	public override Sprite Icon
	{
		get
		{
			return _sprite;
		}
	}

	public override void ClaimReward(Vector3 UILocation, Action onComplete = null)
	{
		ClaimReward(UILocation, _amount, string.Empty, onComplete);
	}

	public override void ClaimReward(Vector3 UILocation, int amount, string key = "", Action onComplete = null)
	{
		var spinWheel = GameObject.FindObjectOfType<DailySpin>();
		if (spinWheel != null)
		{
			spinWheel.SpinCount += amount;
			spinWheel.SaveSpin();
		}
		else
		{
            // With no wheel in the scene, the stored count defaults to 2 when absent, so a first
            // claim of 1 spin stores 3.
            int spincount = SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2);
            spincount += amount;
            SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", spincount);
        }
        if (onComplete != null)
        {
            // The callback runs half a second later on unscaled time, so it still fires when
            // Time.timeScale is zero.
            DG.Tweening.DOVirtual.DelayedCall(.5f, onComplete.Invoke, true).SetUpdate(true);
        }
    }
}
