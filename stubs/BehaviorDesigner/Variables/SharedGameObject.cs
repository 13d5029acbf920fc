// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedGameObject: a shared GameObject, made from a plain one implicitly.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public partial class SharedGameObject : SharedVariable<GameObject>
    {
        public static implicit operator SharedGameObject(GameObject value)
        {
            return new SharedGameObject { mValue = value };
        }
    }
}
