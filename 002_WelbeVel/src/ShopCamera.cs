/*
 * Orbits a camera around a target transform, easing from a stored starting pose toward a pose
 * given by a CameraSetting. SetCameraSettings and UpdateCameraSettings record that starting pose
 * and restart two tweens that run from 0 to 1. Each Update then blends from the starting pose
 * toward the target, using one tween value for position and rotation and the other for distance.
 * The camera sits Distance units behind the blended rotation. When the setting allows touch input,
 * horizontal drag turns the target itself around its Y axis.
 */
using DG.Tweening;
using UnityEngine;

public class ShopCamera : MonoBehaviour
{
    public Transform Target;

    public CameraTouchPanel TouchPanel;

    public CameraSetting CurrentCameraSettings;

    public float Distance;

    protected Vector3 _oldTargetPosition;

    protected Quaternion _oldTargetRotation;

    protected Vector3 _currentTargetPosition;

    protected float _currentOffset;

    /// <summary>
    /// Slot 0 drives _currentOffset and slot 1 drives _currentDuration; KillAllTweens stops both
    /// before new ones are stored.
    /// </summary>
    protected Tweener[] _tweens = new Tweener[2];

    /// <summary>
    /// Used as the Lerp factor that pulls Distance toward the setting's distance.
    /// </summary>
    protected float _currentDuration = 1f;

    protected Quaternion _currentRotation = Quaternion.identity;

    public void SetCameraSettings(CameraSetting cameraSetting, Transform target)
    {
        this.CurrentCameraSettings = cameraSetting;

        KillAllTweens();

        this._tweens[0] = DOVirtual.Float(0f, 1f, cameraSetting.DurationOffset, delegate (float v)
        {
            this._currentOffset = v;
        })
        .SetEase(cameraSetting.Ease)
        .SetUpdate(true);

        this._tweens[1] = DOVirtual.Float(0f, 1f, cameraSetting.DurationDistance, delegate (float v)
        {
            this._currentDuration = v;
        })
        .SetEase(cameraSetting.Ease)
        .SetUpdate(true);

        if (target != null && cameraSetting.ResetCameraTargetSwitch == true)
        {
            target.localRotation = Quaternion.identity;
        }

        if(target != null)
        {
            // With no previous target, the blended rotation and focus point are seeded from the
            // new target; the old-pose values set here are replaced by the camera's own pose just
            // below.
            if (this.Target == null)
            {
                this._currentRotation = target.rotation * Quaternion.Euler(cameraSetting.RotationOffset);
                this._currentTargetPosition = target.position + this._currentRotation * Vector3.back * Distance;

                this._oldTargetRotation = this._currentRotation;
                this._oldTargetPosition = target.position;
            }
        }

        // Switching from an existing target starts the blend from the last blended pose; a first
        // target starts from the camera's own transform.
        if (this.Target != null)
        {
            this._oldTargetRotation = this._currentRotation;

            this._oldTargetPosition = this._currentTargetPosition;
        }
        else
        {
            this._oldTargetRotation = transform.rotation;
            this._oldTargetPosition = transform.position;
        }

        this.Target = target;
    }

    public void UpdateCameraSettings(CameraSetting cameraSetting)
    {
        this.CurrentCameraSettings = cameraSetting;

        KillAllTweens();

        this._tweens[0] = DOVirtual.Float(0f, 1f, cameraSetting.DurationOffset, delegate (float v)
        {
            this._currentOffset = v;
        })
        .SetEase(cameraSetting.Ease)
        .SetUpdate(true);

        this._tweens[1] = DOVirtual.Float(0f, 1f, cameraSetting.DurationDistance, delegate (float v)
        {
            this._currentDuration = v;
        })
        .SetEase(cameraSetting.Ease)
        .SetUpdate(true);

        if (this.Target != null)
        {
            this._oldTargetRotation = this._currentRotation;

            this._oldTargetPosition = this._currentTargetPosition;
        }
    }

    private void Update()
    {
        if (this.Target != null && TouchPanel != null && CurrentCameraSettings != null)
        {
            if (this.CurrentCameraSettings.UseTouchInput == true)
            {
                var rot = Target.eulerAngles;
                rot.y += TouchPanel.DragForce.x;

                Target.rotation = Quaternion.Euler(rot);
            }

            // With _currentOffset at 0.5, the focus point lies halfway between the stored start
            // and the target position plus PositionOffset.
            this._currentTargetPosition = Vector3.Lerp(this._oldTargetPosition, GetTargetPosition(), _currentOffset);

            // Distance lerps from its current value, not from a stored start, so the approach
            // compounds each frame and lands on the setting's distance once _currentDuration
            // reaches 1.
            this.Distance = Mathf.Lerp(Distance, CurrentCameraSettings.Distance, this._currentDuration);

            this._currentRotation = Quaternion.Slerp(this._oldTargetRotation, GetTargetRotation() * Quaternion.Euler(this.CurrentCameraSettings.RotationOffset), this._currentOffset);

            // Placing the camera along the blended rotation's back axis keeps its forward axis
            // pointed at the focus point.
            transform.position = this._currentTargetPosition + this._currentRotation * Vector3.back * Distance;
            transform.rotation = this._currentRotation;
        }
    }

    protected Vector3 GetTargetPosition()
    {
        if (this.Target != null)
        {
            return this.Target.position + this.CurrentCameraSettings.PositionOffset;
        }

        return Vector3.zero;
    }

    protected Quaternion GetTargetRotation()
    {
        if (this.Target != null)
        {
            // Each ignored axis is zeroed in Euler form; with IgnorePitch set and a target at (30,
            // 90, 0), the result is (0, 90, 0).
            if(this.CurrentCameraSettings.IgnorePitch == true || this.CurrentCameraSettings.IgnoreYaw == true || this.CurrentCameraSettings.IgnoreRoll == true)
            {
                var euler = this.Target.eulerAngles;
                euler.x = this.CurrentCameraSettings.IgnorePitch ? 0 : euler.x;
                euler.y = this.CurrentCameraSettings.IgnoreYaw ? 0 : euler.y;
                euler.z = this.CurrentCameraSettings.IgnoreRoll ? 0 : euler.z;

                return Quaternion.Euler(euler);
            }

            return this.Target.rotation;
        }

        return Quaternion.identity;
    }

    protected void KillAllTweens()
    {
        // Null slots are skipped, so this can run before any tween has been created.
        foreach (var item in this._tweens)
        {
            if (item != null)
            {
                item.Kill();
            }
        }
    }
}
