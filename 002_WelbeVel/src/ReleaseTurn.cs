/*
 * Action that tells the AirCraftController on this GameObject to head forward and succeeds at
 * once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("WarShip/AirCraft/Movement")]
public class ReleaseTurn : Action
{
    private AirCraftController craft;

    public override void OnAwake()
    {
        craft = gameObject.GetComponent<AirCraftController>();
    }

    public override TaskStatus OnUpdate()
    {
        craft.HeadForward();
        // Succeeding in the same tick lets a following task in a sequence run without waiting for
        // the next update.
        return TaskStatus.Success;
    }
}
