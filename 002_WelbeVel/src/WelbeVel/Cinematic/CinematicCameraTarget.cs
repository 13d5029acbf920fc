/*
 * Points a Cinemachine virtual camera on the same object at scene objects chosen by type name.
 * When enabled, it can copy the main camera's position, rotation and lens values. It then resolves
 * the two serialized type names with Type.GetType and searches the scene for matching objects.
 * Afterwards it listens for player and enemy registration events, so objects that appear later can
 * become the follow or look-at target. The two type names are picked in the Inspector through
 * TypePopup, restricted to Ship.
 */
using Cinemachine;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.Cinematic
{
    public class CinematicCameraTarget : MonoBehaviour
    {
        [Header("Copy Current Camera Settings")]
        public bool Position;
        public bool Rotation;
        public bool FieldOfView = true;
        public bool ClipPlane = true;

        [Header("Targets")]
        [SerializeField]
        [TypePopup(typeof(Ship))]
        protected string m_fallowTarget;
        /// <summary>
        /// The value resolved from m_fallowTarget in OnEnable. It is null when the name is empty or
        /// cannot be resolved, and a null type disables that target.
        /// </summary>
        protected System.Type m_fallowTargetType;

        [SerializeField]
        [TypePopup(typeof(Ship))]
        protected string m_lookAtTarget;
        protected System.Type m_lookAtTargetType;

        protected CinemachineVirtualCameraBase m_CinemachineCamera;

        protected Transform _transform;

        protected virtual void Awake()
        {
            _transform = transform;
        }

        protected virtual void OnEnable()
        {
            // This must come before CopyCurrentCameraSettings, which casts m_CinemachineCamera to
            // read its lens.
            m_CinemachineCamera = GetComponent<CinemachineVirtualCameraBase>();

            CopyCurrentCameraSettings();

            // Type.GetType needs a name it can resolve, such as an assembly-qualified name, and
            // otherwise returns null.
            m_fallowTargetType = System.Type.GetType(m_fallowTarget);
            m_lookAtTargetType = System.Type.GetType(m_lookAtTarget);

            EventManager.OnRegisterPlayer += OnRegisterPlayer;
            EventManager.OnRegisterEnemy += OnRegisterEnemy;

            // The search runs after subscribing, so an object registered later can still replace
            // the target found here.
            FindTargets();
        }

        protected virtual void OnDisable()
        {
            EventManager.OnRegisterPlayer -= OnRegisterPlayer;
            EventManager.OnRegisterEnemy -= OnRegisterEnemy;
        }

        protected virtual void CopyCurrentCameraSettings()
        {
            // Camera.main is read only when at least one copy flag is set.
            if (Position || Rotation || FieldOfView || ClipPlane)
            {
                var currentCamera = Camera.main;
                // The lens is only reachable on CinemachineVirtualCamera, so other virtual camera
                // kinds receive position and rotation only.
                var timeizeCamera = m_CinemachineCamera as CinemachineVirtualCamera;

                if (Position)
                {
                    _transform.position = currentCamera.transform.position;
                }

                if (Rotation)
                {
                    _transform.rotation = currentCamera.transform.rotation;
                }

                if (FieldOfView && timeizeCamera != null)
                {
                    timeizeCamera.m_Lens.FieldOfView = currentCamera.fieldOfView;
                }

                if (ClipPlane && timeizeCamera != null)
                {
                    timeizeCamera.m_Lens.NearClipPlane = currentCamera.nearClipPlane;
                    timeizeCamera.m_Lens.FarClipPlane = currentCamera.farClipPlane;
                }
            }
        }

        protected virtual void FindTargets()
        {
            // When both types are equal, a single search sets both Follow and LookAt. This
            // includes the case where both are null, which sets nothing.
            if (m_fallowTargetType == m_lookAtTargetType)
            {
                if (m_fallowTargetType != null)
                {
                    // FindObjectOfType returns one active object of that type, so with several
                    // ships present there is no fixed choice among them.
                    var target = FindObjectOfType(m_fallowTargetType) as MonoBehaviour;
                    if (target != null)
                    {
                        m_CinemachineCamera.LookAt = target.transform;
                        m_CinemachineCamera.Follow = target.transform;
                    }
                }
            }
            else
            {
                if (m_fallowTargetType != null)
                {
                    var target = FindObjectOfType(m_fallowTargetType) as MonoBehaviour;
                    if (target != null)
                    {
                        m_CinemachineCamera.Follow = target.transform;
                    }
                }

                if (m_lookAtTargetType != null)
                {
                    var target = FindObjectOfType(m_lookAtTargetType) as MonoBehaviour;
                    if (target != null)
                    {
                        m_CinemachineCamera.LookAt = target.transform;
                    }
                }
            }
        }

        protected virtual void OnRegisterPlayer(Transform trans)
        {
            SetTarget(trans);
        }

        protected virtual void OnRegisterEnemy(Transform trans)
        {
            SetTarget(trans);
        }

        protected void SetTarget(Transform trans)
        {
            if (m_fallowTargetType == m_lookAtTargetType)
            {
                // GetComponent checks only the registered transform itself, not its children.
                if (m_fallowTargetType != null && trans.GetComponent(m_fallowTargetType) != null)
                {
                    m_CinemachineCamera.Follow = trans;
                    m_CinemachineCamera.LookAt = trans;
                }
            }
            else
            {
                // When the types differ, one registered object may match just one role, leaving
                // the other role unchanged.
                if (m_fallowTargetType != null && trans.GetComponent(m_fallowTargetType) != null)
                {
                    m_CinemachineCamera.Follow = trans;
                }

                if (m_lookAtTargetType != null && trans.GetComponent(m_lookAtTargetType) != null)
                {
                    m_CinemachineCamera.LookAt = trans;
                }
            }
        }
    }
}
