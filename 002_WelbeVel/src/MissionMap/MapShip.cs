using DG.Tweening;
using System.Collections;
using UnityEngine;
using WelbeVel.Quests;

namespace MissionMap
{
    /// <summary>
    /// Map ship that sails a route and either follows the player as an ally or, when hostile, may
    /// chase the player for a limited time before breaking off. Pooled: SpawnShip resets its
    /// per-round state.
    /// </summary>
    public class MapShip : MapCharacter
    {
        /// <summary>
        /// The immutable ship data that holds the ship type and nation relationship
        /// </summary>
        public EnemyShipData ShipData;

        /// <summary>
        /// The dotween animation for playing spawn, playing backwards for despawn
        /// </summary>
        public DOTweenAnimation ShipSpawnAnim;

        /// <summary>
        /// The speed at which to persue the player
        /// </summary>
        public float persueSpeed = 100.0f;

        /// <summary>
        /// The speed at which the ship turns to its destination during persue
        /// </summary>
        public float persueRotation = 30.0f;

        /// <summary>
        /// The color to tint the map icon when persueing
        /// </summary>
        public Color persueColor = new Color(1, 0, 0, 1);

        /// <summary>
        /// The color for the idle icon (not persueing)
        /// </summary>
        public Color idleColor = new Color(1, 0.644f, 0.0f, 0.50f);

        /// <summary>
        /// Icon tint used when the ship is not pursuing. The icon is only shown in that state for
        /// legendary ships.
        /// </summary>
        public Color LegendaryShip = new Color(1, 0.644f, 0.0f, 0.50f);

        /// <summary>
        /// If the ship should always be actively persueing
        /// </summary>
        public bool AlwaysPersue;

        /// <summary>
        /// The time the spawn was activated
        /// </summary>
        private float spawnTime = float.PositiveInfinity;

        /// <summary>
        /// The time that the player entered the ships trigger range
        /// </summary>
        private float persueStartTime = float.PositiveInfinity;

        /// <summary>
        /// Boolean to see if this is a legendary ship in a legendary mission.
        /// </summary>
        public bool Islegendary;

        /// <summary>
        /// The ship's transform
        /// </summary>
        public Transform Transform;

        /// <summary>
        /// If this is a tutorial ship that's always active
        /// </summary>
        public bool IsTutorialShip;

        /// <summary>
        /// if the animdelay coroutine has been started
        /// </summary>
        private bool pathCoroutineStarted;

        /// <summary>
        /// cached duration for the animcomplete coroutine
        /// </summary>
        private float animDuration;

        private bool animComplete;

        private bool allyShip;

        private Collider[] colliders;

        /// <summary>
        /// the stopping distance value for when allied
        /// </summary>
        public const float StoppingDistanceAlly = 125.0f;

        /// <summary>
        /// the stopping distance value for when hostile
        /// </summary>
        public const float StoppingDistanceEnemy = 15f;

        [SerializeField] private TriggerObject persueTrigger;

        private const string COLLISION_LAYER = "MapEnemy";
        private int collisionLayerIndex;

        /// <summary>
        /// The combat trigger for friendlies. No combat for them.
        /// </summary>
        public TriggerObject CombatTrigger;

        /// <summary>
        /// The sprite renderer for the map icon
        /// </summary>
        [SerializeField] private SpriteRenderer persueIcon;

        private Transform persueIconTransform;
        private Transform playerTransform;

        /// <summary>
        /// if the ship is idle until the player has persued for a while
        /// </summary>
        private bool shipIdle;

        /// <summary>
        /// If this ship can persue
        /// </summary>
        private bool canPersue;

        /// <summary>
        /// Tween for scaling the ship map object
        /// </summary>
        private Tween scaleTween;

        /// <summary>
        /// The amount of time the ship can persue before breaking off
        /// </summary>
        private const float MAX_PERSUIT_TIME = 3.50f;

        /// <summary>
        /// if the ship is now persuing the player
        /// </summary>
        private bool inPersuit;

        /// <summary>
        /// The amount of time the ship is idle before able to persue player
        /// </summary>
        private const float SPAWN_IDLE_TIME = 5f;

        /// <summary>
        /// disable persuit after breaking off this round
        /// </summary>
        private bool disablePersuit;


        protected override void Awake()
        {
            collisionLayerIndex = LayerMask.NameToLayer(COLLISION_LAYER);

            base.Awake();

            colliders = GetComponentsInChildren<Collider>();

            persueIconTransform = persueIcon.transform;

            // Tutorial ships keep their colliders from the start. SetShipActive(false) returns
            // early for them anyway.
            if (!IsTutorialShip)
            {
                SetShipActive(false);
            }

            Transform = transform;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            MissionMapEvents.OnEscapePersuitCombat += MissionMapEvents_OnEscapePersuitCombat;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Reset so a re-enabled ship counts as hostile until SetAlly is called again.
            allyShip = false;

            MissionMapEvents.OnEscapePersuitCombat -= MissionMapEvents_OnEscapePersuitCombat;
        }

        protected override void Start()
        {
            base.Start();

            playerTransform = MissionMapEvents.RequestPlayer();

            if (playerTransform == null)
            {
                Debug.LogError("Could not find player!");
            }
        }

        /// <summary>
        /// Set whether this ship should be an ally or enemy
        /// </summary>
        /// <param name="isAlly"></param>
        public void SetAlly(bool isAlly)
        {
            allyShip = isAlly;
            // Allies use the pursuit speed to keep up and stop 125 units short, against 15 for
            // hostiles.
            navAgent.speed = isAlly ? persueSpeed : AgentSpeed;
            navAgent.stoppingDistance = isAlly ? StoppingDistanceAlly : StoppingDistanceEnemy;
        }

        protected override void Update()
        {
            if (allyShip)
            {
                // Allies re-target the player every frame, so playerTransform must be set by then.
                navAgent.SetDestination(playerTransform.position);
                Navigation();

                navAgent.transform.localPosition = Vector3.zero;
            }
            else
            {
                base.Update();
            }

            //keep map icon rotation static
            persueIconTransform.eulerAngles = new Vector3(90, 0, 0);

            if (inPersuit)
            {
                // Re-aim every frame at a point 40 units ahead of the player, the same overshoot
                // used when the chase starts.
                navAgent.SetDestination(playerTransform.position + (playerTransform.forward * 40f));

                // For persistent pursuers persueStartTime is +Infinity, so the difference is
                // -Infinity and the chase never times out.
                if (Time.time - persueStartTime > MAX_PERSUIT_TIME)
                {
                    //ship gets tired after persuing for a while, send out event to any ship still persuing
                    MissionMapEvents_OnEscapePersuitCombat();
                }
            }

            if (shipIdle)
            {
                // spawnTime is +Infinity until SpawnShip runs, so an unspawned ship never leaves
                // idle. Spawned at t=10, idle ends on the first frame after t=15.
                if (Time.time - spawnTime > SPAWN_IDLE_TIME)
                {
                    shipIdle = false;

                    //check to see if the player is within the ships range after the idle time
                    for (int i = persueTrigger.Collisions.Count - 1; i >= 0; i--)
                    {
                        if (persueTrigger.Collisions[i].Transform.root == playerTransform)
                        {
                            OnPersueTriggerEnter();
                            break;
                        }
                    }
                }
            }
        }

        public override void OnWithinStoppingDistance()
        {
            // Tutorial, legendary and currently chasing ships stay on the map when they reach
            // their destination.
            if (IsTutorialShip || inPersuit || Islegendary)
            {
                return;
            }

            shipIdle = true;
            persueIcon.enabled = false;
            SetShipActive(false);

            // Clearing canPersue gives the pursuing-enemy slot back only once per spawn.
            if (canPersue)
            {
                MissionMapEvents.DespawnPersuingEnemy();
                canPersue = false;
            }

            MissionMapEvents.ShipBecameInactive(transform);

            ShipSpawnAnim.DOPlayBackwards();

            // Guards against starting a second despawn coroutine while one is still running.
            if (!pathCoroutineStarted)
            {
                animDuration = ShipSpawnAnim.duration;
                // Started by name so ForceScale can stop it with StopCoroutine by the same name.
                StartCoroutine("DelayPathComplete");
            }
        }

        public void SetShipActive(bool active)
        {
            if (!active && IsTutorialShip)
            {
                return;
            }

            for (int i = 0; i < colliders.Length; i++)
            {
                // Colliders are on only for an active non-ally ship. Call SetAlly before
                // SetShipActive(true), since changing alliance afterwards does not update them.
                colliders[i].enabled = !allyShip && active;
            }

            if (active)
            {
                MissionMapEvents.ShipBecameActive(transform);
            }
        }

        /// <summary>
        /// Spawn the ship by activating it and the outline
        /// </summary>
        public virtual void SpawnShip()
        {
            SpawnMesh(ShipData.ShipType.ToString(), collisionLayerIndex, ShipData.Faction);

            RelationType relations = NationsManager.GetRelationshipType(NationsManager.GetAffinity(ShipData.Faction));

            // A hostile ship pursues only if it is granted a pursuing-enemy slot. AlwaysPersue
            // skips both the relation check and the slot request.
            if (AlwaysPersue || (relations == RelationType.HostileTo && MissionMapEvents.RequestPersuingEnemy()))
            {
                persueIcon.enabled = true;
                persueIcon.color = idleColor;

                // Persistent pursuers take no trigger callbacks. They start chasing through the
                // call at the end of this method.
                if (!AlwaysPersue)
                {
                    persueTrigger.OnTriggerEnterEvent = OnPersueTriggerEnter;
                    persueTrigger.OnTriggerEmptyEvent = OnPersueTriggerExit;
                }

                // Ordinary pursuers wait SPAWN_IDLE_TIME after spawning before they can chase.
                shipIdle = !AlwaysPersue;
                spawnTime = Time.time;
                canPersue = true;
            }
            else
            {
                persueIcon.enabled = Islegendary ? true : false;
                persueIcon.color = LegendaryShip;
                persueTrigger.OnTriggerEnterEvent = null;
                persueTrigger.OnTriggerEmptyEvent = null;
                canPersue = false;
                shipIdle = false;
            }

            // Reset each spawn so a ship that broke off last round can pursue again.
            disablePersuit = false;
            inPersuit = false;

            if (AlwaysPersue)
            {
                // Must come after the resets above, since OnPersueTriggerEnter returns early while
                // disablePersuit or shipIdle is set.
                OnPersueTriggerEnter();
            }
        }

        /// <summary>
        /// Scales the current map object in a single tween, killing it once complete.
        /// </summary>
        public void ForceScale(bool updateIndipendant = false)
        {
            // Stops the pending despawn so a ship being scaled is not sent back to the pool.
            StopCoroutine("DelayPathComplete");
            pathCoroutineStarted = false;
            // Scales to 2.5 over 0.5 s. Passing true makes the tween run on unscaled time, so it
            // finishes while Time.timeScale is 0.
            scaleTween = MeshParent.DOScale(2.5f, 0.50f).SetUpdate(updateIndipendant).SetLoops(1).OnComplete(ScaleTweenComplete);
        }

        private void ScaleTweenComplete()
        {
            scaleTween.Kill(true);
        }

        public void PlaySpawnAnimation()
        {
            if (IsTutorialShip)
            {
                return;
            }

            // Rewind first so a partly played or reversed animation starts again from the
            // beginning.
            ShipSpawnAnim.DORewind();
            ShipSpawnAnim.DOPlayForward();
        }

        /// <summary>
        /// Force the ship to stop the animation and complete the scaling immediately
        /// </summary>
        public void SkipSpawnAnimation()
        {
            if (IsTutorialShip)
            {
                return;
            }

            ShipSpawnAnim.DOComplete();
        }

        public void PlayDespawnAnimation()
        {

        }

        private void InstantiateNewShip()
        {

        }

        /// <summary>
        /// Wait until the movement is complete then deactivate the ship
        /// </summary>
        /// <returns></returns>
        IEnumerator DelayPathComplete()
        {
            pathCoroutineStarted = true;
            // Waits the length of the spawn animation, which is playing backwards, so the mesh is
            // pooled once it has shrunk.
            float remainingTime = animDuration;

            while (remainingTime > 0)
            {
                yield return null;
                remainingTime -= Time.deltaTime;
            }

            if (!IsTutorialShip)
            {
                navAgent.Stop();
                MissionMapEvents.SendToShipPool(shipMesh, ShipData.ShipType.ToString());
                MissionMapEvents.ShipPathComplete(this.transform);
            }

            pathCoroutineStarted = false;
        }

        /// <summary>
        /// Forces the ship to despawn immediately, could happen in case of reloading the map scene.
        /// </summary>
        public void ForceDespawn()
        {
            // May run before any mesh was spawned.
            if (shipMesh != null && ShipData != null)
            {
                MissionMapEvents.SendToShipPool(shipMesh, ShipData.ShipType.ToString());
            }

            pathCoroutineStarted = false;
        }

        protected override void OnMapPaused(bool _paused)
        {
            if (IsTutorialShip)
            {
                return;
            }

            base.OnMapPaused(_paused);

            if (paused)
            {
                ShipSpawnAnim.DOPause();
            }
            else
            {
                ShipSpawnAnim.DOPlay();
            }
        }

        /// <summary>
        /// When the player enters the ship's trigger zone, it will start to persue the player.
        /// </summary>
        protected void OnPersueTriggerEnter()
        {
            // Enter events during spawn idle, or after breaking off this round, are ignored. Idle
            // ones are rechecked in Update.
            if (disablePersuit || shipIdle)
            {
                return;
            }

            persueIcon.color = persueColor;

            navAgent.speed = persueSpeed;
            navAgent.angularSpeed = persueRotation;

            if (playerTransform != null && gameObject.activeSelf)
            {
                //add 40f to overshoot so no circling happens
                navAgent.SetDestination(playerTransform.position + (playerTransform.forward * 40f));
            }

            if (AlwaysPersue)
            {
                MissionMapEvents.EnemyPersuePersistant(_transform);
                // Infinite start time keeps the timeout in Update from ever firing.
                persueStartTime = float.PositiveInfinity;
            }
            else
            {
                MissionMapEvents.EnemyPersue(_transform);
                // The chase breaks off MAX_PERSUIT_TIME (3.5 s) after this.
                persueStartTime = Time.time;
            }

            inPersuit = true;
        }

        /// <summary>
        /// Triggered when the player leaves the ship's trigger zone
        /// </summary>
        protected void OnPersueTriggerExit()
        {
            // Only a ship that is actually chasing reacts. Persistent pursuers never give up.
            if (AlwaysPersue || disablePersuit || shipIdle || !gameObject.activeSelf || !inPersuit)
            {
                return;
            }

            persueIcon.color = idleColor;
            navAgent.speed = AgentSpeed;
            navAgent.angularSpeed = RotationSpeed;

            //set destination to original path
            navAgent.SetDestination(endPoint);

            MissionMapEvents.EnemyPassive(_transform);

            inPersuit = false;
        }

        /// <summary>
        /// the player broke off combat with the ship persuing.
        /// Disable the persuit for this round
        /// </summary>
        private void MissionMapEvents_OnEscapePersuitCombat()
        {
            if (AlwaysPersue || !canPersue || !inPersuit)
            {
                return;
            }

            // Captured first because OnPersueTriggerExit clears inPersuit.
            bool wasInPersuit = inPersuit;

            OnPersueTriggerExit();

            // Stays set until the next SpawnShip clears it.
            disablePersuit = wasInPersuit;

            // The icon stays hidden until SpawnShip enables it again.
            persueIcon.enabled = false;
        }

        /// <summary>
        /// Global trigger for loading mission loading menu
        /// </summary>
        public virtual void LoadMissionMenu()
        {
            MissionMapEvents.StartCombat(transform);
        }
    }
}
