/*
 * Projectile subtype whose setup and collision overrides are empty, so both calls do nothing for
 * this type.
 */
using UnityEngine;

public class HitEffect : Projectile {

    public override void SetProjectile(Transform start, Vector3 target, Vector3 inertia, float dam, ProjectileType type, Transform projectileOwner, System.Action<Vector3> callback = null, Vector3 customStart = default(Vector3))
    {
        
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        
    }

}
