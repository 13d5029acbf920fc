/*
 * Plain record of one hit, built by Health.TakeDamage and handed to OnHit listeners.
 */
using UnityEngine;

public class DamageInfo
{
    public float Amount;

    public ProjectileType Type;

    public Vector3 HitLocation;

    public Transform DamageGiver;
}
