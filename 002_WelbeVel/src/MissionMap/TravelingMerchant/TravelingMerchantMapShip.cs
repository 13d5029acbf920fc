/*
 * Map ship for the traveling merchant. On spawn it posts a log notification that pans the camera
 * to the ship when activated. Every frame it checks the shared schedule, and once the window is no
 * longer active it advances the schedule, shrinks the ship and deactivates it. That deactivation
 * is what lets MissionMapTravelingMerchant's poll treat the ship as gone and reuse it for the next
 * window.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    public class TravelingMerchantMapShip : CustomMapShip
    {
        public NotificationBase Notification;

        protected Tween _despawnTween;

        public override IconType IconType { get { return global::MissionMap.IconType.TravellingMerchant; } }

        public TravelingMerchantSaveData SaveData { get; set; }

        protected override void Update()
        {
            base.Update();
            // Skips the schedule check when ShipData is not merchant data.
            var shipData = ShipData as TravelingMerchantShipData;
            if (shipData != null)
            {
                // Update keeps running during the shrink, so this branch repeats each frame until
                // deactivation; the tween guard in DeSpawnShip keeps those repeats from restarting
                // it.
                if (!shipData.SaveData.Active())
                {
                    shipData.SaveData.UpdateTime();
                    DeSpawnShip();
                }
            }
        }

        public override void SpawnShip()
        {
            base.SpawnShip();
            ShowNotification(Notification, transform);
        }

        [ContextMenu("DeSpawnShip")]
        protected virtual void DeSpawnShip()
        {

            // While the shrink is playing, further calls do nothing; once it has finished a later
            // call starts a new one.
            if (_despawnTween != null && _despawnTween.IsPlaying())
            {

                return;
            }
            // Scales the mesh to zero over one unscaled second, then force-despawns and
            // deactivates the object.
            _despawnTween = shipMesh.transform.DOScale(0f, 1f).SetUpdate(true).OnComplete(() =>
            {
                ForceDespawn();
                this.gameObject.SetActive(false);
            });
            NotificationLogUI.RemoveNotification("TravelingMerchant");
        }

        protected virtual void OnDestroy()
        {
            if (Notification != null)
            {
                // Drops the callback so the notification no longer holds a closure over this
                // ship's transform.
                Notification.OnActivate = null;
            }
        }

        protected void ShowNotification(NotificationBase notification, Transform target)
        {
            if (notification != null)
            {
                // Clearing before adding keeps exactly one handler when SpawnShip runs again on
                // the reused ship.
                notification.OnActivate = null;
                notification.OnActivate += () =>
                {

                    // Skips the pan while the camera is already moving to a target; otherwise it
                    // pans, waits one unscaled second, then frees the camera.
                    if (MissionMapEvents.RequestCameraTargetType() != CameraTarget.MoveToTarget)
                    {
                        MissionMapEvents.CameraMoveToTarget(target, () =>
                        {
                            DOVirtual.DelayedCall(1f, () =>
                            {
                                MissionMapEvents.SetCameraTarget(CameraTarget.Free);
                            }).SetUpdate(true);
                        });
                    }
                };
                // Registered under the same key that DeSpawnShip and the controller's Start
                // remove.
                NotificationLogUI.AddNotification("TravelingMerchant", notification, true, true);
            }
        }
    }
}
