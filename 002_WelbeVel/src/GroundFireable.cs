/*
 * Adds automatic fire to a fireable weapon: Start builds a child trigger sphere, sized to the
 * weapon's range, whose EnemyDetection raises FireOnEnemy, and each raise calls
 * OnFireCommand(false). OnEnable and OnDisable add or drop that listener so the weapon auto-fires
 * only while enabled.
 */
using UnityEngine;

public class GroundFireable : Fireable
{
    protected override void Start()
    {
        base.Start();

        GameObject detectionCollider = new GameObject();
        // Parenting with zero local offset and rotation centres the sphere on the weapon and keeps
        // it following the weapon.
        detectionCollider.transform.parent = transform;
        detectionCollider.transform.localPosition = Vector3.zero;
        detectionCollider.transform.localEulerAngles = Vector3.zero;
        detectionCollider.layer = LayerMask.NameToLayer("PlayerTriggers");
        detectionCollider.name = "EnemyDetection" + SlotType;

        SphereCollider detectionColliderShape = detectionCollider.AddComponent<SphereCollider>();
        detectionColliderShape.radius = range;
        detectionColliderShape.isTrigger = true;
        EnemyDetection detection = detectionCollider.AddComponent<EnemyDetection>();
        detection.FireOnEnemy.AddListener(AutomaticFireOnTarget);
    }
    void OnEnable()
    {
        EnemyDetection detection = GetComponentInChildren<EnemyDetection>();
        // This is null on the first enable, before Start has created the detection child.
        if (detection == null)
            return;
        // Removing first keeps a re-enable from registering the listener twice.
        detection.FireOnEnemy.RemoveListener(AutomaticFireOnTarget);
        detection.FireOnEnemy.AddListener(AutomaticFireOnTarget);
    }
    void OnDisable()
    {
        EnemyDetection detection = GetComponentInChildren<EnemyDetection>();
        if (detection == null)
            return;
        detection.FireOnEnemy.RemoveListener(AutomaticFireOnTarget);
    }

    void AutomaticFireOnTarget(Transform target)
    {
        // The detected target is not used here.
        OnFireCommand(false);
    }
}
