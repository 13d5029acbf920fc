// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.Tasks.TaskStatus: the result a task returns each tick.
namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Failure,
        Success,
        Running
    }
}
