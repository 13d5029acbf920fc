/*
 * Holds a CameraSetting and tweens a debug offset toward its distance. In each LateUpdate where
 * target, panel and setting are all set, it turns its own transform about Y by the panel's
 * horizontal drag.
 */
using DG.Tweening;
using UnityEngine;

public class ShopCameraSimple : MonoBehaviour
{
    public GameObject Target;

    public CameraTouchPanel TouchPanel;

    public CameraSetting CurrentCameraSettings;

    [Header("Debug")]
    public float currentOffset;

    protected Tweener _tweenOffset;

    public void SetCameraSettings(CameraSetting cameraSetting)
    {
        this.CurrentCameraSettings = cameraSetting;

        if (this._tweenOffset != null)
        {
            this._tweenOffset.Kill();
        }

        // Starting from the current value lets a new setting continue from wherever the previous
        // tween stopped.
        this._tweenOffset = DOVirtual.Float(currentOffset, cameraSetting.Distance, cameraSetting.DurationOffset, delegate (float v)
        {
            this.currentOffset = v;
        })
        .SetEase(cameraSetting.Ease);
    }

    void LateUpdate()
    {
        if (this.Target != null && TouchPanel != null && CurrentCameraSettings != null)
        {
            var rot = transform.eulerAngles;
            rot.y += TouchPanel.DragForce.x;
            transform.eulerAngles = rot;
        }
    }
}
