using System;
using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// A camera tour of the sea map: the map camera glides to each point in turn, the objects to
    /// show are switched on while it plays, and the camera returns to the player's ship at the end.
    /// The map is paused while the cutscene runs.
    /// </summary>
    public class MissionMapCutscene : MonoBehaviour
    {
        [Tooltip("Where the camera goes, in order")]
        public Transform[] CameraPoints = new Transform[0];

        [Tooltip("Switched on while the cutscene plays")]
        public GameObject[] ShowDuringCutscene = new GameObject[0];

        public bool IsPlaying { get; protected set; }

        protected Action _onComplete;
        protected int _pointIndex;

        /// <summary>
        /// Plays the cutscene; onComplete (may be null) runs once the camera is back on the player.
        /// </summary>
        public void ShowCutsccene(Action onComplete)
        {
            _onComplete = onComplete;
            _pointIndex = 0;
            IsPlaying = true;
            SetActive(ShowDuringCutscene, true);
            MissionMapEvents.MapPaused(true);
            NextPoint();
        }

        protected void NextPoint()
        {
            if (_pointIndex < CameraPoints.Length)
            {
                Transform point = CameraPoints[_pointIndex++];
                MissionMapEvents.CameraMoveToTarget(point, NextPoint);
                return;
            }
            Transform player = MissionMapEvents.RequestPlayer();
            if (player != null && IsPlaying)
            {
                IsPlaying = false;
                MissionMapEvents.CameraMoveToTarget(player, Finish);
                return;
            }
            IsPlaying = false;
            Finish();
        }

        protected void Finish()
        {
            SetActive(ShowDuringCutscene, false);
            MissionMapEvents.MapPaused(false);
            MissionMapEvents.SetCameraTarget(CameraTarget.Player);
            Action onComplete = _onComplete;
            _onComplete = null;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        protected static void SetActive(GameObject[] gameObjects, bool value)
        {
            foreach (GameObject go in gameObjects)
            {
                if (go != null)
                {
                    go.SetActive(value);
                }
            }
        }
    }
}
