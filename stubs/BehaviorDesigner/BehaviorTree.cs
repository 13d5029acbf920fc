// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.BehaviorTree: the tree component (see Behavior).
namespace BehaviorDesigner.Runtime
{
    public partial class BehaviorTree : Behavior
    {
    }
}
