// Stand-in for Unity's UnityEngine.Camera: a component that projects points with a pinhole model built from its transform, fieldOfView and the Screen size; it renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        /// <summary>Per-layer cull distances (32 entries); 0 means the far plane.</summary>
        public float[] layerCullDistances { get; set; } = new float[32];

        public Camera()
        {
            s_Cameras.Add(this);
        }

        /// <summary>The cameras that are enabled on active objects.</summary>
        public static Camera[] allCameras
        {
            get
            {
                s_Cameras.RemoveAll(c => c == null);
                return s_Cameras.FindAll(c => c.isActiveAndEnabled).ToArray();
            }
        }

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private float Aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        private float TanHalfFov
        {
            get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        /// <summary>Viewport point (0..1 across the view) of a world point; z is its depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = local.z;
            float d = Mathf.Approximately(depth, 0f) ? 1e-6f : depth;
            float x = 0.5f + 0.5f * local.x / (d * TanHalfFov * Aspect);
            float y = 0.5f + 0.5f * local.y / (d * TanHalfFov);
            return new Vector3(x, y, depth);
        }

        /// <summary>Screen point in pixels of a world point; z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        /// <summary>A ray only goes to Physics.Raycast, which has nothing to hit, so it carries nothing.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray();
        }
    }
}
