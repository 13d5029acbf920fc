/*
 * Condition that succeeds when the target lies strictly within Distance of this GameObject and
 * fails when it is farther or missing. DiscardY measures only the horizontal distance.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("WarShip/Basic")]
public class WithinRange : Conditional
{
    public SharedTransform Target;
    public float Distance;
    public bool DiscardY;

    public override TaskStatus OnUpdate()
    {
        if (Target.Value != null)
        {
            var distanceVector = Target.Value.position - transform.position;

            // Flattening the offset ignores height: with Distance 10 and offset (6, 20, 8),
            // DiscardY gives sqrMagnitude 100, which is not below 100, so the strict comparison
            // returns Failure.
            distanceVector.y = DiscardY ? 0 : distanceVector.y;

            return distanceVector.sqrMagnitude < Distance * Distance
                ? TaskStatus.Success
                : TaskStatus.Failure;
        }

        return TaskStatus.Failure;
    }
}
