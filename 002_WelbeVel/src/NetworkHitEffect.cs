/*
 * Projectile subtype whose enable, setup and collision overrides are all empty, so none of these
 * calls does anything for this type.
 */
using UnityEngine;

public class NetworkHitEffect : Projectile {

    protected override void OnEnable()
    {

    }

    public override void SetProjectile(Transform start, Vector3 target, Vector3 inertia, float dam, ProjectileType type, Transform projectileOwner, System.Action<Vector3> callback = null, Vector3 customStart = default(Vector3))
    {
        
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        
    }

}
