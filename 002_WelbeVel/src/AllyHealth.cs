/*
 * Runs the base death, then reports this ally's kill to EventManager.
 */
using UnityEngine;
public class AllyHealth : Health
{
    protected override void Death()
    {
        base.Death();
        EventManager.AllyKilled(transform);
    }
}
