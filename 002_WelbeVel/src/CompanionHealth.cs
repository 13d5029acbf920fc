/*
 * Companion health that reports each death to EventManager before the base death handling runs.
 */
using UnityEngine;
using DG.Tweening;

public class CompanionHealth : Health {
    #region Protected Methods (1) 

    protected override void Death() {
        EventManager.CompanionKilled(transform);
        base.Death();
    }

	#endregion Protected Methods 
}
