/*
 * Base for world objects shown as mission-map icons that react when something enters their
 * trigger. Start runs Initialise once. It adds a TriggerObject sized from the location's icon
 * size, builds a Location from the database's Custom entry and registers the transform with
 * MissionMapEvents. After that, OnEnable re-registers and OnDisable removes. Entering the trigger
 * while targeted and not already colliding saves the player's map position and rotation to
 * PlayerData and calls the PlayerTriggerEnter hook. TriggerEmpty re-arms it.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;

namespace MissionMap {
    public abstract class MapIcon : MonoBehaviour {
        public MapIconUI MapIconPrefab;

        /// <summary>
        /// Must be set true by other code before a trigger entry has any effect.
        /// </summary>
        public bool isTargeted { get; set; }
        public bool isColliding { get; set; }
        public Database.Location newLoc { get; protected set; }
        protected TriggerObject trigger;
        protected const float TRIGGER_RADIUS = 0.5f;
        protected const string TRIGGER_LAYER = "MapLocation";

        public bool useIconOffest;
        protected bool initialised;

        protected Transform _transform;
        protected Vector2 noOffset = new Vector2(0, 0);
        /// <summary>
        /// Screen offset passed to the registration when useIconOffest is set, instead of a zero
        /// offset.
        /// </summary>
        protected Vector2 iconOffset = new Vector2(0, 80);

        [HideInInspector]
        public float radiusMultiplier = 1.0f;

        public virtual bool Selectable {
            get { return true; }
        }

        protected virtual void Start() {
            _transform = transform;
            Initialise();
        }

        public virtual void Initialise() {
            // if MapIcon is created and not MapLocation then create custom location for it.
            newLoc = Singleton<Database>.Instance.GetLocation(LocationType.Custom);
            trigger = gameObject.AddComponent<TriggerObject>();
            // Radius = 0.5 × the integer icon size × radiusMultiplier. For example, a size casting
            // to 2 with multiplier 1 gives 1.
            trigger.SetRadius(TRIGGER_RADIUS * (int)newLoc.IconSize * radiusMultiplier);
            trigger.SetLayer(LayerMask.NameToLayer(TRIGGER_LAYER));
            trigger.OnTriggerEnterEvent += TriggerEnter;
            trigger.OnTriggerEmptyEvent += TriggerEmpty;

            newLoc = new Database.Location(newLoc);
            newLoc.LocationID = LocationID.None;
            newLoc.LocationType = LocationType.Custom;
            newLoc.MapIconPrefab = MapIconPrefab;
            MissionMapEvents.RegisterMapIcon(this.transform, newLoc, (useIconOffest) ? iconOffset : noOffset);
            initialised = true;
        }

        protected virtual void OnEnable() {
            // Unity runs OnEnable before Start. The first registration therefore happens in
            // Initialise, and this guard re-registers only on later enables.
            if (initialised) {
                MissionMapEvents.RegisterMapIcon(this.transform, newLoc, (useIconOffest) ? iconOffset : noOffset);
            }
        }

        protected virtual void OnDisable() {
            MissionMapEvents.RemoveMapIcon(this.transform);
        }

        protected virtual void OnDestroy() {
            if (trigger != null) {
                trigger.OnTriggerEnterEvent -= TriggerEnter;
                trigger.OnTriggerEmptyEvent -= TriggerEmpty;
            }
        }

        protected virtual void PlayerTriggerEnter() {
        }

        protected virtual void TriggerEnter() {
            // isColliding blocks repeat entries until TriggerEmpty clears it.
            if (isColliding || !isTargeted) {
                return;
            }
            isColliding = true;

            Transform playerPosition = MissionMapEvents.RequestPlayer();
            PlayerData.MapLocation = playerPosition.position;
            PlayerData.MapRotation = playerPosition.eulerAngles;

            PlayerTriggerEnter();
        }

        protected virtual void TriggerEmpty() {
            isColliding = false;
        }
    }
}
