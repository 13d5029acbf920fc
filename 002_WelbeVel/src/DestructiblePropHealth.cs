/*
 * Health for a breakable prop: death swaps the intact model for the wrecked one, plays the effects
 * and reports an enemy kill, and reset restores the intact model.
 */
using UnityEngine;

public class DestructiblePropHealth : Health
{
    public GameObject PropAlive;
    public GameObject PropDestroyed;

    private ParticleSystem[] destroyFX;


    protected override void Death()
    {
        base.Death();
        if (PropAlive != null)
            PropAlive.SetActive(false);
        if (PropDestroyed != null)
            PropDestroyed.SetActive(true);
        for (int i = 0; i < destroyFX.Length; i++)
        {
            destroyFX[i].Play();
        }
        EventManager.EnemyKilled(transform);
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void ResetHealth()
    {
        base.ResetHealth();
        if (PropAlive != null)
            PropAlive.SetActive(true);
        if (PropDestroyed != null)
            PropDestroyed.SetActive(false);
        // Death plays these cached particle systems, so ResetHealth must run before Death.
        destroyFX = GetComponentsInChildren<ParticleSystem>();
    }
}
