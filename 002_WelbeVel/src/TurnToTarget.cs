/*
 * Steers the aircraft toward the target each tick and keeps running, failing only when no target
 * is set. It measures the angle between the craft's forward direction and the direction to the
 * target, and the cross product picks the side.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("WarShip/AirCraft/Movement")]
public class TurnToTarget : Action
{
    public SharedTransform Target;
    private AirCraftController craft;

    public override void OnAwake()
    {
        craft = gameObject.GetComponent<AirCraftController>();
    }

    public override TaskStatus OnUpdate()
    {
        if (Target.Value == null)
            return TaskStatus.Failure;

        // Vector3.Angle uses the full 3D direction, so a vertical offset also counts toward
        // exceeding the threshold.
        var angle = Vector3.Angle(gameObject.transform.forward, Target.Value.position - transform.position);

        // The sign of the cross product's y picks the side: forward (0,0,1) against a target to
        // the right (1,0,0) gives y = 1, so the craft turns right; a negative y means the target
        // lies to the left.
        Vector3 cross = Vector3.Cross(gameObject.transform.forward, Target.Value.position - transform.position);

        // Within 10 degrees the craft heads straight on rather than turning; a y of exactly 0
        // outside this band falls through to TurnRight.
        if (angle > 10)
        {
            if (cross.y < 0)
            {
                craft.TurnLeft();
            }
            else
            {
                craft.TurnRight();
            }
        }
        else
        {
            craft.HeadForward();
        }

        return TaskStatus.Running;
    }
}
