using UnityEngine;

/// <summary>
/// Enemy related health controls
/// </summary>
public class TutorialEnemyHealth : EnemyHealth
{

    public override void TakeDamage(float amount, ProjectileType type, Vector3 hitlocation, Transform damageGiver)
    {
        //reduce damage to 0 always so no damage taken
        base.TakeDamage(0f, type, hitlocation, damageGiver);
    }
}
