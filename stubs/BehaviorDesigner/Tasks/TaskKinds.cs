// Stand-in for Behavior Designer's task kinds (Action, Conditional, BehaviorReference): bases the game's tasks derive from.
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract partial class Action : Task
    {
    }

    public abstract partial class Conditional : Task
    {
    }

    /// <summary>A task that stands for another tree; the game's subclasses only add fields.</summary>
    public abstract partial class BehaviorReference : Action
    {
    }
}
