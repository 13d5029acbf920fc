// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedTransform: a shared Transform.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public partial class SharedTransform : SharedVariable<Transform>
    {
    }
}
