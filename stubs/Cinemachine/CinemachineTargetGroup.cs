// Stand-in for Cinemachine's CinemachineTargetGroup: a component holding the weighted targets a camera frames.
using UnityEngine;

namespace Cinemachine
{
    public partial class CinemachineTargetGroup : MonoBehaviour
    {
        public partial struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];
    }
}
