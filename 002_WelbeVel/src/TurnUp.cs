/*
 * Action that tells the AirCraftController on this GameObject to head up and reports success in
 * the same tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("WarShip/AirCraft/Movement")]
public class TurnUp : Action
{
    private AirCraftController craft;

    public override void OnAwake()
    {
        craft = gameObject.GetComponent<AirCraftController>();
    }

    public override TaskStatus OnUpdate()
    {
        craft.HeadUp();
        return TaskStatus.Success;
    }
}
