/*
 * Each tick, accelerates the aircraft or slows it down depending on how close the target is, and
 * keeps running until interrupted. It fails when no target is set, and ForceThrottle makes it
 * accelerate whatever the distance.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("WarShip/AirCraft/Movement")]
public class Throttle : Action
{
    public SharedTransform Target;
    public float DistanceToDeAccelerate;
    public SharedBool ForceThrottle;
    private AirCraftController craft;

    public override void OnAwake()
    {
        craft = gameObject.GetComponent<AirCraftController>();
    }

    public override TaskStatus OnUpdate()
    {
        if (Target.Value == null)
            return TaskStatus.Failure;

        var distanceVector = Target.Value.position - transform.position;

        // Squared lengths are compared so no square root is needed: with DistanceToDeAccelerate
        // 50, the craft slows once sqrMagnitude drops below 2500, about 50 units; ForceThrottle
        // true skips this and accelerates.
        if (!ForceThrottle.Value && distanceVector.sqrMagnitude < DistanceToDeAccelerate * DistanceToDeAccelerate)
        {
            craft.DeAccelerate();
        }
        else
        {
            craft.Accelerate();
        }

        return TaskStatus.Running;
    }
}
