using System;
using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// The sea map camera. It follows the player's ship (CameraTarget.Player), stays where dragged
    /// (Free), or glides to a given target (MoveToTarget) and then calls back. It keeps its offset
    /// from the point it looks at.
    /// </summary>
    public class MissionMapCamera : MonoBehaviour
    {
        [Tooltip("Seconds a MoveToTarget takes")]
        public float MoveDuration = 1f;

        [Tooltip("How fast the camera catches up with the player's ship, per second")]
        public float FollowSpeed = 5f;

        protected CameraTarget _cameraTarget = CameraTarget.Player;
        protected Vector3 _offset;
        protected Transform _moveTarget;
        protected Vector3 _moveStart;
        protected float _moveTime;
        protected Action _onMoveComplete;

        protected bool _hasOffset;

        protected virtual void OnEnable()
        {
            MissionMapEvents.OnCameraMoveToTarget += MoveToTarget;
            MissionMapEvents.OnSetCameraTarget += SetCameraTarget;
            MissionMapEvents.OnRequestCameraTargetType += RequestCameraTargetType;
            MissionMapEvents.OnCameraDrag += OnCameraDrag;
        }

        protected virtual void OnDisable()
        {
            MissionMapEvents.OnCameraMoveToTarget -= MoveToTarget;
            MissionMapEvents.OnSetCameraTarget -= SetCameraTarget;
            MissionMapEvents.OnRequestCameraTargetType -= RequestCameraTargetType;
            MissionMapEvents.OnCameraDrag -= OnCameraDrag;
        }

        protected CameraTarget RequestCameraTargetType()
        {
            return _cameraTarget;
        }

        public void SetCameraTarget(CameraTarget target)
        {
            if (_cameraTarget == target)
            {
                return;
            }
            _cameraTarget = target;
            MissionMapEvents.CameraTargetChanged(target);
        }

        /// <summary>
        /// Glides over MoveDuration until the target sits where the player's ship would, then calls
        /// onComplete. The camera stays on the target until another target is set.
        /// </summary>
        public void MoveToTarget(Transform target, Action onComplete)
        {
            if (target == null)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            _moveTarget = target;
            _moveStart = transform.position;
            _moveTime = 0f;
            _onMoveComplete = onComplete;
            SetCameraTarget(CameraTarget.MoveToTarget);
        }

        /// <summary>
        /// Dragging the map frees the camera from the ship and moves it against the drag.
        /// </summary>
        protected void OnCameraDrag(Vector3 dragPos, Vector3 dragDelta)
        {
            if (_cameraTarget == CameraTarget.MoveToTarget)
            {
                return;
            }
            SetCameraTarget(CameraTarget.Free);
            transform.position -= new Vector3(dragDelta.x, 0f, dragDelta.z);
        }

        protected virtual void LateUpdate()
        {
            switch (_cameraTarget)
            {
                case CameraTarget.Player:
                    Transform player = MissionMapEvents.RequestPlayer();
                    if (player != null)
                    {
                        if (!_hasOffset)
                        {
                            // The offset is taken from where the camera was placed relative to the
                            // ship when it is first found.
                            _offset = transform.position - player.position;
                            _hasOffset = true;
                        }
                        Vector3 wanted = player.position + _offset;
                        transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(FollowSpeed * Time.unscaledDeltaTime));
                    }
                    break;
                case CameraTarget.MoveToTarget:
                    if (_moveTarget == null)
                    {
                        FinishMove();
                        break;
                    }
                    _moveTime += Time.unscaledDeltaTime;
                    float t = MoveDuration > 0f ? Mathf.Clamp01(_moveTime / MoveDuration) : 1f;
                    transform.position = Vector3.Lerp(_moveStart, _moveTarget.position + _offset, t);
                    if (t >= 1f)
                    {
                        FinishMove();
                    }
                    break;
            }
        }

        protected void FinishMove()
        {
            Action onComplete = _onMoveComplete;
            _onMoveComplete = null;
            _moveTarget = null;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
