/*
 * Enemy variant of Health: a reset also sets crew to 50, and each death is reported to
 * EventManager.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyHealth : Health {
    #region Public Methods (1) 

    public override void ResetHealth()
    {
        base.ResetHealth();
        currentCrew = 50f;
    }

    #endregion Public Methods 
	#region Protected Methods (1) 

    protected override void Death()
    {
        base.Death();
        // Raised after base.Death(), unlike the companion, which reports first.
        EventManager.EnemyKilled(transform);
    }

    #endregion Protected Methods 
}
