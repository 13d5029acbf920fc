// Stand-in for Cinemachine's CinemachineVirtualCamera and its LensSettings: a virtual camera holding its lens values.
namespace Cinemachine
{
    public partial class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens;
    }

    public partial struct LensSettings
    {
        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;
    }
}
