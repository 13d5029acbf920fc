/*
 * Behavior tree condition that succeeds while the IFireLoad component on this GameObject reports
 * firing, and fails otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("WarShip/AirCraft/Weaponry")]
public class IsFiring : Conditional
{
    private IFireLoad fl;

    public override void OnAwake()
    {
        // Fetched once at awake and reused on every update.
        fl = gameObject.GetComponent<IFireLoad>();
    }

    public override TaskStatus OnUpdate()
    {
        return fl.IsFiring ? TaskStatus.Success : TaskStatus.Failure;
    }
}
