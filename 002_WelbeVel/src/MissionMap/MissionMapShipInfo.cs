/*
 * Shows up to two floating info badges over enemy ships on the mission map: slot 0 for the ship
 * nearest the screen centre (free camera) or nearest the player ship, and slot 1 for the ship the
 * player has targeted. MissionMapEvents feed it: registration adds a ship's root transform as
 * disabled, active and inactive events toggle it, and target events set or clear the targeted
 * ship. Awake creates two hidden badges per ShipMenus entry, one for each slot. Each Update picks
 * the entry matching the ship data's runtime type, hides a slot's badges when its ship changes so
 * the new one fades in, and places the badge in canvas coordinates.
 */
using WelbeVel.Pirates;
using WelbeVel.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MissionMap
{
    public class MissionMapShipInfo : MonoBehaviour
    {
        /// <summary>
        /// One badge style. Type is resolved with Type.GetType and compared to the exact runtime
        /// type of a ship's EnemyShipData, and an empty Type marks the fallback entry.
        /// </summary>
        [Serializable]
        public class ShipInfoUI
        {
            public GameObject Prefab;

            [TypePopup(typeof(EnemyShipData))]
            public string Type;

            [NonSerialized]
            public MissionMapShipInfoUI[] MissionMapShipInfoUI = new MissionMapShipInfoUI[2];

            public RectTransform GetRectTransform(int index)
            {
                return MissionMapShipInfoUI[index].transform as RectTransform;
            }
        }

        /// <summary>
        /// A registered ship's root transform and whether it may currently be picked for slot 0.
        /// </summary>
        protected class ShipInfo
        {
            public Transform Target;
            public bool Enabled;
        }

        public ShipInfoUI[] ShipMenus;

        /// <summary>
        /// The ShipMenus entry chosen for each slot, indexed like MissionMapShipInfoUI.
        /// </summary>
        protected ShipInfoUI[] _currentInfoUI = new ShipInfoUI[2];
        protected List<ShipInfo> shipInfo = new List<ShipInfo>();
        /// <summary>
        /// Kept equal to shipInfo.Count by OnRegisterShip; the loops use it as their bound.
        /// </summary>
        protected int shipCount;

        /// <summary>
        /// Ship shown in slot 0, searched again every frame unless targetLockOn is true.
        /// </summary>
        protected Transform _target;

        protected Transform _playerTarget;

        /// <summary>
        /// Compared with _target each frame to detect a change and restart slot 0's fade.
        /// </summary>
        protected Transform _previousTarget;

        protected Transform _previousPlayerTarget;

        protected RectTransform _canvasRect;
        protected Camera mainCam;
        protected bool targetLockOn;
        protected Transform player;
        protected float currentZoom;

        /// <summary>
        /// Badge scale is 1 - 0.4 * zoom, so zoom 0 keeps scale 1 and zoom 1 gives 0.6.
        /// </summary>
        protected const float ZOOM_SCALE = 0.4f;



        protected virtual void OnEnable()
        {
            MissionMapEvents.OnRegisterShip += OnRegisterShip;
            MissionMapEvents.OnShipBecameInactive += OnHideIndividualShipInfo;
            MissionMapEvents.OnShipBecameActive += OnShowIndividualShipInfo;
            MissionMapEvents.OnShipTargeted += OnShipTargeted;
            MissionMapEvents.OnShipTargetReleased += OnTargetReleased;
            MissionMapEvents.OnCameraZoom += OnCameraZoom;
            MissionMapEvents.OnTutorialDisableShipInfo += OnTutorialDisableShipInfo;
        }

        /// <summary>
        /// Mirrors every subscription in OnEnable so a disabled object receives no map events.
        /// </summary>
        protected virtual void OnDisable()
        {
            MissionMapEvents.OnRegisterShip -= OnRegisterShip;
            MissionMapEvents.OnShipBecameInactive -= OnHideIndividualShipInfo;
            MissionMapEvents.OnShipBecameActive -= OnShowIndividualShipInfo;
            MissionMapEvents.OnShipTargeted -= OnShipTargeted;
            MissionMapEvents.OnShipTargetReleased -= OnTargetReleased;
            MissionMapEvents.OnCameraZoom -= OnCameraZoom;
            MissionMapEvents.OnTutorialDisableShipInfo -= OnTutorialDisableShipInfo;
        }

        /// <summary>
        /// Returns at once if the slot's entry already matches; otherwise takes the first entry
        /// whose type matches exactly, else the last empty-Type entry, else null. A subclass does
        /// not match an entry naming its base type.
        /// </summary>
        protected void SetCurrentUI(Type type, int index)
        {
            // A Type string that Type.GetType cannot resolve yields null and so never equals the
            // ship's type.
            if (_currentInfoUI[index] != null && Type.GetType(_currentInfoUI[index].Type) == type)
            {
                return;
            }

            ShipInfoUI defaultUI = null;
            for (int i = 0; i < ShipMenus.Length; i++)
            {
                if (string.IsNullOrEmpty(ShipMenus[i].Type)) // default
                {
                    defaultUI = ShipMenus[i];
                    continue;
                }

                if (Type.GetType(ShipMenus[i].Type) == type)
                {
                    _currentInfoUI[index] = ShipMenus[i];
                    return;
                }
            }

            _currentInfoUI[index] = defaultUI;
        }

        /// <summary>
        /// The root RectTransform's sizeDelta is later used to turn viewport points into canvas
        /// positions.
        /// </summary>
        protected void Awake()
        {
            _canvasRect = transform.root.GetComponent<RectTransform>();
            mainCam = Camera.main;

            for (int i = 0; i < ShipMenus.Length; i++)
            {
                ShipInfoUI shipMenu = ShipMenus[i];
                for (int j = 0; j < shipMenu.MissionMapShipInfoUI.Length; j++)
                {
                    RectTransform uiObject = Instantiate(ShipMenus[i].Prefab, transform, false).GetComponent<RectTransform>();
                    shipMenu.MissionMapShipInfoUI[j] = uiObject.GetComponent<MissionMapShipInfoUI>();
                    // FadeIn sets alpha to 0 before hiding, so each badge starts transparent the
                    // first time it is shown.
                    shipMenu.MissionMapShipInfoUI[j].FadeIn();
                    uiObject.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The player ship is fetched once; it can be null, and Update and the rotation step both
        /// check for that.
        /// </summary>
        protected void Start()
        {
            player = MissionMapEvents.RequestPlayer();
        }

        /// <summary>
        /// Activates the badge, places it over the ship and fills in its data. Viewport coordinates
        /// become offsets from the canvas centre: on a 1920x1080 canvas, viewport (0.75, 0.5) gives
        /// (480, 0).
        /// </summary>
        public void SetMissionMapShipInfoUI(MissionMapShipInfoUI shipInfoUI, EnemyShipData ship, Transform target)
        {
            shipInfoUI.gameObject.SetActive(true);

            Vector2 enemyViewportToScreen = mainCam.WorldToViewportPoint(target.position);
            Vector2 enemyScreenPosition = new Vector2(((enemyViewportToScreen.x * _canvasRect.sizeDelta.x) - (_canvasRect.sizeDelta.x * 0.5f)), ((enemyViewportToScreen.y * _canvasRect.sizeDelta.y) - (_canvasRect.sizeDelta.y * 0.5f)));

            RectTransform rectTransform = shipInfoUI.transform as RectTransform;
            rectTransform.anchoredPosition = enemyScreenPosition;

            if (shipInfoUI.CanRotate && player != null)
            {
                Vector2 playerViewportToScreen = mainCam.WorldToViewportPoint(player.position);
                Vector2 playerScreenPosition = new Vector2(((playerViewportToScreen.x * _canvasRect.sizeDelta.x) - (_canvasRect.sizeDelta.x * 0.5f)), ((playerViewportToScreen.y * _canvasRect.sizeDelta.y) - (_canvasRect.sizeDelta.y * 0.5f)));

                // Atan2(dx, dy) measures the angle from straight up toward +x. Player directly
                // above gives 0 and a z of 180; player to the right gives 90 and a z of 90.
                float angle = Mathf.Rad2Deg * Mathf.Atan2(playerScreenPosition.x - rectTransform.anchoredPosition.x, playerScreenPosition.y - rectTransform.anchoredPosition.y);
                shipInfoUI.transform.eulerAngles = new Vector3(0, 0, -angle + 180);
                // Groups get local z = angle + 180 + base, which with the parent's -angle + 180
                // sums to 360 + base, so they keep their authored orientation.
                shipInfoUI.SetCounterRotation(angle + 180.0f);
            }

            shipInfoUI.SetLevel(ship.Level);
            shipInfoUI.SetLevelBar(ship.LevelBarAmount);
            shipInfoUI.SetCargo(ship.CargoAmount, ship.HasQuestItem());
            shipInfoUI.SetFaction(ship.Faction, ship.HasQuestFaction());
        }

        protected void Update()
        {
            if (!targetLockOn)
            {
                // Cleared first so that when no enabled ship is found slot 0 ends up empty.
                _target = null; // reackquire
                float targetDistance = Mathf.Infinity;
                // Free camera ranks by squared distance from the viewport centre; a viewport point
                // (0.6, 0.5) scores 0.01. Otherwise it ranks by squared world distance from the
                // player and skips the targeted ship.
                if (MissionMapEvents.RequestCameraTargetType() == CameraTarget.Free)
                {
                    Vector2 position = new Vector2(Mathf.Infinity, Mathf.Infinity);
                    for (int i = 0; i < shipCount; i++)
                    {
                        if (!shipInfo[i].Enabled)
                        {
                            continue;
                        }

                        Vector2 normalisedPosition = (Vector2)mainCam.WorldToViewportPoint(shipInfo[i].Target.position) - new Vector2(0.5f, 0.5f);

                        if (targetDistance > Vector2.SqrMagnitude(normalisedPosition))
                        {
                            position = normalisedPosition;
                            targetDistance = Vector2.SqrMagnitude(normalisedPosition);
                            _target = shipInfo[i].Target;
                        }
                    }
                }
                else
                {
                    Vector3 position = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
                    // Without a player this returns from all of Update, leaving both slots as they
                    // were last frame.
                    if (player == null)
                        return;
                    for (int i = 0; i < shipCount; i++)
                    {
                        if (!shipInfo[i].Enabled || _playerTarget == shipInfo[i].Target)
                        {
                            continue;
                        }

                        if (targetDistance > Vector3.SqrMagnitude(shipInfo[i].Target.position - player.position))
                        {
                            position = shipInfo[i].Target.position;
                            targetDistance = Vector3.SqrMagnitude(position - player.position);
                            _target = shipInfo[i].Target;
                        }
                    }

                }
            }

            // Hides slot 0 in every entry, as the previously chosen entry may differ from any
            // current one.
            if (_target == null)
            {
                foreach (ShipInfoUI ui in ShipMenus)
                {
                    ui.MissionMapShipInfoUI[0].FadeIn();
                    ui.MissionMapShipInfoUI[0].gameObject.SetActive(false);
                }
            }
            else
            {
                // Expects the chosen root transform to carry a MapShip component.
                EnemyShipData ship = _target.GetComponent<MapShip>().ShipData;

                SetCurrentUI(ship.GetType(), 0);

                // On a change every slot-0 badge is reset and hidden, and the chosen one is shown
                // again below, so it fades in from alpha 0.
                if (_target != _previousTarget || _target == _playerTarget)
                {
                    foreach (ShipInfoUI ui in ShipMenus)
                    {
                        ui.MissionMapShipInfoUI[0].FadeIn();
                        ui.MissionMapShipInfoUI[0].gameObject.SetActive(false);
                    }

                    _previousTarget = _target;
                }

                // The targeted ship appears only in slot 1, never twice.
                if (_target != _playerTarget)
                {
                    SetMissionMapShipInfoUI(_currentInfoUI[0].MissionMapShipInfoUI[0], ship, _target);
                }
            }

            // With no target, slot 1 badges are hidden every frame.
            if (_playerTarget == null)
            {
                _previousPlayerTarget = _playerTarget;
                foreach (ShipInfoUI ui in ShipMenus)
                {
                    ui.MissionMapShipInfoUI[1].FadeIn();
                    ui.MissionMapShipInfoUI[1].gameObject.SetActive(false);
                }
            }
            else
            {
                EnemyShipData ship = _playerTarget.GetComponent<MapShip>().ShipData;

                SetCurrentUI(ship.GetType(), 1);

                // A new target resets slot 1's badges so its badge fades in.
                if (_playerTarget != _previousPlayerTarget)
                {
                    foreach (ShipInfoUI ui in ShipMenus)
                    {
                        ui.MissionMapShipInfoUI[1].FadeIn();
                        ui.MissionMapShipInfoUI[1].gameObject.SetActive(false);
                    }

                    _previousPlayerTarget = _playerTarget;
                }

                SetMissionMapShipInfoUI(_currentInfoUI[1].MissionMapShipInfoUI[1], ship, _playerTarget);
            }
        }

        /// <summary>
        /// Matches by root transform, as OnRegisterShip stores roots; an unregistered ship changes
        /// nothing.
        /// </summary>
        protected void OnShowIndividualShipInfo(Transform shipTransform)
        {
            for (int i = 0; i < shipCount; i++)
            {
                if (shipTransform.root == shipInfo[i].Target)
                {
                    shipInfo[i].Enabled = true;
                }
            }
        }

        protected void OnHideIndividualShipInfo(Transform shipTransform)
        {
            for (int i = 0; i < shipCount; i++)
            {
                if (shipTransform.root == shipInfo[i].Target)
                {
                    shipInfo[i].Enabled = false;
                }
            }
        }

        /// <summary>
        /// New ships start disabled, so slot 0 ignores them until a became-active event arrives.
        /// </summary>
        protected void OnRegisterShip(Transform shipTransform)
        {
            shipInfo.Add(new ShipInfo());
            shipInfo[shipInfo.Count - 1].Target = shipTransform.root;
            shipInfo[shipInfo.Count - 1].Enabled = false;
            shipCount++;
        }

        /// <summary>
        /// If slot 0 shows the ship that was targeted, _previousTarget is set to it, so when that
        /// ship moves from slot 1 to slot 0 the next Update does not treat slot 0 as changed.
        /// </summary>
        protected void OnShipTargeted(Transform ship)
        {
            if (_target == _previousPlayerTarget)
            {
                _previousTarget = _previousPlayerTarget;
            }
            _playerTarget = ship.root;
        }

        /// <summary>
        /// Both are cleared so the next targeted ship always counts as a change.
        /// </summary>
        protected void OnTargetReleased()
        {
            _playerTarget = null;
            _previousPlayerTarget = null;
        }

        protected void OnCameraZoom(float zoom)
        {
            if (_currentInfoUI == null)
            {
                return;
            }

            // For example zoom 0.5 gives scale 0.8, applied to every badge in both slots.
            currentZoom = (1f - (ZOOM_SCALE * zoom));

            foreach (ShipInfoUI ui in ShipMenus)
            {
                foreach (MissionMapShipInfoUI missionMapShipInfoUI in ui.MissionMapShipInfoUI)
                {
                    missionMapShipInfoUI.transform.localScale = new Vector3(currentZoom, currentZoom, currentZoom);
                }
            }
        }

        /// <summary>
        /// Hides all badges, then deactivates this object, which through OnDisable unsubscribes it
        /// from all map events.
        /// </summary>
        protected void OnTutorialDisableShipInfo()
        {
            if (_currentInfoUI == null)
            {
                return;
            }

            foreach (ShipInfoUI ui in ShipMenus)
            {
                foreach (MissionMapShipInfoUI missionMapShipInfoUI in ui.MissionMapShipInfoUI)
                {
                    missionMapShipInfoUI.gameObject.SetActive(false);
                }
            }
            this.gameObject.SetActive(false);
        }
    }
}
