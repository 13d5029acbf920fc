// Stand-in for Cinemachine's CinemachineBrain: the component on the real camera that timelines bind to.
using UnityEngine;

namespace Cinemachine
{
    public partial class CinemachineBrain : MonoBehaviour
    {
    }
}
