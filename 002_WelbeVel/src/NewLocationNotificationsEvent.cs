/*
 * Adds its notification to the notification log on Start; activating it moves the map camera to
 * this object, then after one unscaled second frees the camera again.
 */
using DG.Tweening;
using MissionMap;
using UnityEngine;




public class NewLocationNotificationsEvent : MonoBehaviour
{
    public NotificationBase Notification;
    public string Id = "MyLocation"; 
    public UDateTime EndDate;

    protected virtual void CameraTargetAnimtion()
    {
        // The true arguments make the delay ignore time scale.
        if (transform != null)
            MissionMapEvents.CameraMoveToTarget(transform, () => { DOVirtual.DelayedCall(1, () => MissionMapEvents.SetCameraTarget(CameraTarget.Free), true).SetUpdate(true); });
    }

    protected virtual void Start()
    {
        IsOnGoing();
        // Assigning null first drops earlier handlers, so only the camera move runs.
        Notification.OnActivate = null;
        Notification.OnActivate += CameraTargetAnimtion;
        NotificationLogUI.AddNotification(Id, Notification, true, true);
    }
    protected virtual void OnDisable()
    {
        Notification.OnActivate = null;
    }
    protected virtual void OnDestroy()
    {
        Notification.OnActivate = null;
    }
    [ContextMenu("Time Now")]
    public void IsOnGoing()
    {
    }
}
