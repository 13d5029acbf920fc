// Stand-in for Behavior Designer's ExternalBehavior / ExternalBehaviorTree: a tree asset a BehaviorTree can be pointed at; it holds nothing.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract partial class ExternalBehavior : ScriptableObject
    {
    }

    public partial class ExternalBehaviorTree : ExternalBehavior
    {
    }
}
