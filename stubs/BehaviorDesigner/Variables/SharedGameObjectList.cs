// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedGameObjectList: a shared List<GameObject>.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public partial class SharedGameObjectList : SharedVariable<List<GameObject>>
    {
    }
}
