/*
 * Map icon for a custom quest. On player entry it hands its CustomQuestUIInfo to the CustomQuestUI
 * on the named menu and opens that menu. When the info raises OnAcceptMission, the listed scenes
 * load through LoadInScenes. The subscription follows the enable state, and SetUIInfo moves it to
 * a new info object. Static helpers pick random NavMesh points around a source, and instance
 * helpers move the icon there or near a named MapLocation. Registration uses the base Custom
 * location setup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap {
    [System.Serializable]
    public class MapLocationCustomScenes : MapIcon {

        [MenuName] public string MenuName;
        [SerializeField]protected CustomQuestUIInfo _UIInfo;
        [ScenePicker]public string[] Scenes;

        protected override void OnEnable() {
            base.OnEnable();
            // _UIInfo must be assigned before the object is enabled, because it is dereferenced
            // here.
            _UIInfo.OnAcceptMission += LoadCustomScenes;
        }

        protected override void OnDisable() {
            base.OnDisable();
            _UIInfo.OnAcceptMission -= LoadCustomScenes;
        }

        protected override void PlayerTriggerEnter() {
            MenuInfo mInfo = MenuManager.Instance.GetMenuInfo(MenuName, true);
            if (mInfo != null && mInfo.MenuRect != null) {
                CustomQuestUI customQuestUI = mInfo.MenuRect.GetComponent<CustomQuestUI>();
                // The menu opens only if its rect carries a CustomQuestUI.
                if (customQuestUI != null) {
                    customQuestUI.SetQuestUIData(_UIInfo);
                    MenuInfo menuInfo = MenuManager.Instance.OpenMenu(MenuName, true, true);
                }
            }
        }

        public void SetUIInfo(CustomQuestUIInfo UIInfo) {
            _UIInfo = UIInfo;
            // Removing first prevents a double subscription if the same info is passed again. When
            // inactive, OnEnable adds the handler later.
            _UIInfo.OnAcceptMission -= LoadCustomScenes;
            if (isActiveAndEnabled) {
                _UIInfo.OnAcceptMission += LoadCustomScenes;
            }
        }

        protected void LoadCustomScenes() {
            Singleton<LoadInScenes>.Instance.LoadCustomScenes(Scenes);
        }

        public virtual Vector3 MoveToRandomPosition(float radius = 2000, bool onBorder = false) {
            // Samples around the world origin.
            return MoveToRandomPosition(Vector3.zero, radius, onBorder);
        }

        public virtual Vector3 MoveToRandomPosition(Vector3 sourcePosition, float radius = 2000, bool onBorder = false) {
            Vector3 pos = GetRandomNavMeshLocation(sourcePosition, radius, onBorder);
            transform.position = pos;
            return pos;
        }

        public static Vector3 GetRandomNavMeshLocation(float radius = 2000, bool onBorder = false) {
            return GetRandomNavMeshLocation(Vector3.zero, radius, onBorder);
        }

        /// <summary>
        /// Uses the first MapLocation found with the given ID. With ID None, or no match, it picks
        /// a random point within 2000 of the origin. It then tries up to 10 ring samples at radius
        /// around that point and keeps the first one more than radius/2 away. Example: radius 200
        /// accepts any point over 100 units off. An 11th sample is taken as is.
        /// </summary>
        public virtual Vector3 MoveNearLocation(LocationID location, float radius = 200) {
            List<MapLocation> allMapLocations = Object.FindObjectsOfType<MapLocation>().ToList();
            MapLocation customLoc = allMapLocations.Find(x => x.LocationID == location);
            Vector3 pos;
            //If no custom location use a random spot
            if (customLoc != null && location != LocationID.None) {
                pos = customLoc.transform.position;
            } else {
                pos = GetRandomNavMeshLocation();
            }
            for (int i = 0; i < 10; i++) {
                Vector3 posNear = GetRandomNavMeshLocation(pos, radius, true);
                //Ensure locations are not too close
                if (Vector3.Distance(posNear, pos) > radius / 2) {
                    transform.position = posNear;
                    return posNear;
                }
            }
            //After 10 tries just find somewhere
            Vector3 posNear2 = GetRandomNavMeshLocation(pos, radius, true);
            transform.position = posNear2;
            return posNear2;
        }

        /// <summary>
        /// Makes up to 50 attempts. Each samples the NavMesh within radius of a random offset: on
        /// the XZ ring at radius when onBorder is set, or anywhere in a sphere (Y included)
        /// otherwise. If every attempt fails, it returns the closest edge to the source. If that
        /// also fails, it returns the source itself.
        /// </summary>
        public static Vector3 GetRandomNavMeshLocation(Vector3 sourcePosition, float radius = 2000, bool onBorder = false) {
            Vector3 currentPos = sourcePosition;
            NavMeshHit hit;
            for (int i = 0; i < 50; i++) {
                Vector3 randPos = Vector3.zero;
                if (onBorder) {
                    Vector2 dir = Random.insideUnitCircle;
                    // A zero vector from insideUnitCircle stays zero after Normalize, so that
                    // attempt samples at the source.
                    dir.Normalize();
                    dir *= radius;
                    randPos.x = dir.x;
                    randPos.z = dir.y;
                } else {
                    randPos = Random.insideUnitSphere * radius;
                }

                if (NavMesh.SamplePosition(sourcePosition + randPos, out hit, radius, -1)) {
                    currentPos = hit.position;
                    return currentPos;
                }
            }
            if (NavMesh.FindClosestEdge(currentPos, out hit, NavMesh.AllAreas)) {
                currentPos = hit.position;
            }
            return currentPos;
        }
    }
}
