// Stand-in for Cinemachine's CinemachineVirtualCameraBase: a virtual camera component holding what it follows and looks at.
using UnityEngine;

namespace Cinemachine
{
    public abstract partial class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public Transform Follow { get; set; }

        public Transform LookAt { get; set; }
    }
}
