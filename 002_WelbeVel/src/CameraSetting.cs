using DG.Tweening;
using UnityEngine;

/// <summary>
/// Where the shop camera sits for one view: offsets from its target, distance, and how it
/// glides there. Copied between ships as XML, so it stays a plain public-field class.
/// </summary>
[System.Serializable]
public class CameraSetting
{
    public Ease Ease = Ease.OutQuad;
    public float DurationOffset = 1f;
    public float DurationDistance = 1f;
    public float Distance = 10f;

    public Vector3 PositionOffset;
    public Vector3 RotationOffset;

    public bool ResetCameraTargetSwitch;
    public bool UseTouchInput = true;

    public bool IgnorePitch;
    public bool IgnoreYaw;
    public bool IgnoreRoll;
}
