/*
 * Base for ships on the mission map. A child NavMeshAgent plans the route, while the body steers
 * itself by turning toward the agent's desired velocity; FixedUpdate then drives the Rigidbody
 * forward. Update detects arrival and calls OnWithinStoppingDistance and OnPathComplete, and the
 * latter walks a looping waypoint list set by SetWaypoints. Pause events from MissionMapEvents
 * save and zero the Rigidbody velocities and freeze updates. Resuming restores them and re-issues
 * the target. The mesh comes from a ship pool or the database prefab, and its sail animators are
 * switched one frame after spawning.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using WelbeVel.Pirates.Enums;
using WelbeVel.Utility;

namespace MissionMap
{
    public abstract class MapCharacter : MonoBehaviour
    {
        /// <summary>
        /// Raised at the end of every SetTarget call, including the one made when the map resumes.
        /// </summary>
        public event EventManager.Event OnTargetSet;
        public virtual IconType IconType { get { return IconType.Combat; } }

        public bool showData;
        [Header("Character Movement")]
        public float Speed;
        public float Acceleration;
        public float RotationSpeed;
        public float RotationMultiplier;
        public float AgentAngularSpeed;

        [SerializeField] protected Transform MeshParent;

        protected float steerInput;
        protected float throttleInput;
        protected float brakeInput;

        /// <summary>
        /// Forward speed that FixedUpdate writes into the Rigidbody velocity, eased toward the
        /// agent's desired speed by Navigation.
        /// </summary>
        protected float currentSpeed;
        /// <summary>
        /// Yaw rate in degrees per second, applied each frame by Navigation.
        /// </summary>
        protected float currentRotation;
        protected float speedIncrease;

        protected Transform _transform;
        protected NavMeshAgent navAgent;

        protected Vector3 targetPos;
        protected bool targetSet;
        protected NavMeshPath path;
        /// <summary>
        /// Treated as a squared distance: Awake sets the agent's stopping distance to its square
        /// root, 40 units.
        /// </summary>
        public const float MIN_DESTINATION_DISTANCE = 1600f;

        public float AgentSpeed = 20f;
        public Rigidbody Rigidbody;
        /// <summary>
        /// Set by OnMapPaused. While true, Update and FixedUpdate return early and
        /// NavAgentSetActive leaves the agent untouched.
        /// </summary>
        protected bool paused = false;
        protected Vector3 pausedVelocity;
        protected Vector3 pausedAngularVelocity;

        protected Transform shipMesh;
        protected ShipInfo shipInfo;

        /// <summary>
        /// Raised by SpawnMesh. The next Update starts the SetSails coroutine, which clears it at
        /// once.
        /// </summary>
        protected bool setSails = false;
        protected Tween[] _tweens;
        protected int sailHash;

        /// <summary>
        /// Looping destination list used by OnPathComplete. OnEnable clears it, so a re-enabled
        /// character has no loop until SetWaypoints is called again.
        /// </summary>
        protected List<Vector3> _waypoints = new List<Vector3>();
        protected int _currentWayPoint;

        protected virtual void OnEnable()
        {
            MissionMapEvents.OnMapPaused += OnMapPaused;
            _waypoints.Clear();
        }

        protected virtual void OnDisable()
        {
            MissionMapEvents.OnMapPaused -= OnMapPaused;
        }

        protected virtual void Awake()
        {
            _transform = transform;
            targetPos = _transform.position;

            // Requires a NavMeshAgent on this object or a child, and a Rigidbody on this object.
            // Update and OnMapPaused use both without null checks.
            navAgent = GetComponentInChildren<NavMeshAgent>();
            navAgent.speed = AgentSpeed;
            navAgent.angularSpeed = AgentAngularSpeed;
            navAgent.stoppingDistance = Mathf.Sqrt(MIN_DESTINATION_DISTANCE);

            Rigidbody = GetComponent<Rigidbody>();

            targetSet = false;
            // Hash of the "LowerSails" animator bool, cached for SetSails.
            sailHash = Animator.StringToHash("LowerSails");
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Written by MoveToRandomPointOnPath. SetTarget also updates endPoint.
        /// </summary>
        protected Vector3 startPoint;
        protected Vector3 endPoint;

        /// <summary>
        /// Tries the pool first. On a miss it instantiates the database prefab under MeshParent.
        /// Either path then resets the mesh to a zero local position and rotation and unit scale,
        /// activates it, applies the layer to the whole hierarchy and flags the sails for the next
        /// Update.
        /// </summary>
        protected virtual void SpawnMesh(string shipId, int collisionLayerIndex, Factions faction = Factions.None)
        {
            shipMesh = MissionMapEvents.RequestFromShipPool(shipId);
            if (shipMesh == null)
            {
                Database.Ship shipData = WelbeVel.Singleton<Database>.Instance.GetShip(shipId);
                if (shipData != null)
                {
                    // This reads the prefab's component only to log when it is missing. It is
                    // replaced below by the spawned instance's component.
                    shipInfo = shipData.Prefab.GetComponent<ShipInfo>();
                    if (shipInfo == null)
                    {
                        Debug.LogError("No ShipInfo component found on ship retrieved from database");
                    }
                    shipMesh = Instantiate(shipData.Prefab, MeshParent).transform;
                    shipInfo = shipMesh.gameObject.GetComponent<ShipInfo>();

                    _tweens = new Tween[shipInfo.SailAnim.Length];

                    shipInfo.DisableFlag();
                }
            }
            else
            {
                shipMesh.SetParent(MeshParent);
            }
            // Re-read for both pooled and new meshes. A faction of None leaves the sails as they
            // are.
            shipInfo = shipMesh.GetComponent<ShipInfo>();
            if (faction != Factions.None)
            {
                shipInfo.SetSails(faction);
            }
            _tweens = new Tween[shipInfo.SailAnim.Length];

            shipMesh.localPosition = new Vector3(0, 0, 0);
            shipMesh.localEulerAngles = new Vector3(0, 0, 0);
            shipMesh.localScale = new Vector3(1, 1, 1);
            shipMesh.gameObject.SetActive(true);

            SetMeshLayer(shipMesh.gameObject, collisionLayerIndex);
            setSails = true;
        }

        /// <summary>
        /// setSails is cleared before yielding so that Update does not start a second coroutine on
        /// the next frame. After one frame, LowerSails is set true on every sail animator, but only
        /// if the object is still active.
        /// </summary>
        protected IEnumerator SetSails() {
            setSails = false;
            yield return null;

            if (this.gameObject.activeSelf) {
                for (int i = 0; i < shipInfo.SailAnim.Length; i++) {
                    shipInfo.SailAnim[i].SetBool(sailHash, true);
                }
            }
        }

        /// <summary>
        /// Places the character at a random point on the NavMesh path between the two points,
        /// facing the next corner. With no corners it stands at the start facing the end. The yaw
        /// is Atan2(dx, dz) turned into degrees, measured from +Z. Example: dx=1, dz=0 gives 90°.
        /// </summary>
        public void MoveToRandomPointOnPath(Vector3 _startPoint, Vector3 _endPoint)
        {
            NavMeshPath _path = new NavMeshPath();
            NavMesh.CalculatePath(_startPoint, _endPoint, NavMesh.AllAreas, _path);
            if (_path.corners.Length == 0)
            {
                _transform.position = _startPoint;
                float angle = 180.0f * Mathf.Atan2(_endPoint.x - _startPoint.x, _endPoint.z - _startPoint.z) / 3.141592653f;
                _transform.eulerAngles = new Vector3(0, angle, 0);
            }
            else
            {
                // With int arguments the upper bound is exclusive, so index is at most Length-2
                // and index+1 is a valid corner.
                int index = Random.Range(0, _path.corners.Length - 1);
                Vector3 forward = _path.corners[index] + (_path.corners[index + 1] - _path.corners[index]) * Random.Range(0f, 1f);
                _transform.position = forward;
                float angle2 = 180.0f * Mathf.Atan2(_path.corners[index + 1].x - forward.x, _path.corners[index + 1].z - forward.z) / 3.141592653f;
                _transform.eulerAngles = new Vector3(0, angle2, 0);
            }

            // startPoint records where the character was placed, not the _startPoint argument.
            startPoint = _transform.position;
            endPoint = _endPoint;
        }

        protected virtual void Update()
        {
            if (paused) {
                // Keeps the agent child pinned to the body, so the agent follows wherever the
                // Rigidbody moves the character.
                navAgent.transform.localPosition = Vector3.zero;
                return;
            }
            // A partial path is reset by the same off/on toggle that SetWaypoints uses to force
            // recalculation, and this frame's movement is skipped.
            if (navAgent.path.status == NavMeshPathStatus.PathPartial) {
                navAgent.enabled = false;
                navAgent.enabled = true;
                return;
            }
            // OnWithinStoppingDistance fires on every frame the character stays within range.
            // OnPathComplete fires once, when the agent has no path or the body has nearly stopped
            // (squared speed under 0.05, about 0.22 units/s), because targetSet is cleared first.
            if (targetSet && !navAgent.pathPending && navAgent.remainingDistance <= navAgent.stoppingDistance)
            {
                OnWithinStoppingDistance();
                if (!navAgent.hasPath || Rigidbody.velocity.sqrMagnitude < 0.05f)
                {
                    targetSet = false;
                    OnPathComplete();
				}
            }
            // Steering still runs after arrival, easing the speed toward whatever the agent still
            // wants.
            Navigation();

            navAgent.transform.localPosition = Vector3.zero;

            if (setSails) {
                StartCoroutine(SetSails());
            }
        }

        /// <summary>
        /// Draws the agent's path in the Scene view, from the character through each corner.
        /// </summary>
        protected void DrawWayPoints()
        {
            if (navAgent.path != null)
            {
                Vector3 prev = transform.position;
                foreach (Vector3 corner in navAgent.path.corners)
                {
                    Debug.DrawLine(prev, corner);
                    prev = corner;
                }
            }
        }

        /// <summary>
        /// An empty list is ignored. The list is stored by reference, so later changes by the
        /// caller alter the loop. The agent is warped to the first waypoint and sent there, and
        /// each later arrival advances the loop through OnPathComplete.
        /// </summary>
        public void SetWaypoints(List<Vector3> waypoints)
        {
            if (waypoints.Count == 0)
            {
                return;
            }
            _waypoints = waypoints;
            _currentWayPoint = 0;
            NavAgentSetActive(true);
            targetPos = waypoints[0];
            navAgent.Warp(targetPos);
            navAgent.SetDestination(targetPos);
            //Force recalculaton of path by toggling navAgent
            navAgent.enabled = false;
            navAgent.enabled = true;
            targetSet = true;
        }

        public virtual void SetTarget(Vector3 _targetPos)
        {
            // Enables the agent (skipped while paused), sets the destination, records endPoint,
            // marks the target active and raises OnTargetSet.
            targetPos = _targetPos;
            NavAgentSetActive(true);
            navAgent.SetDestination(targetPos);
            endPoint = targetPos;
            targetSet = true;
            if (OnTargetSet != null)
            {
                OnTargetSet();
            }
        }

        protected virtual void FixedUpdate()
        {
            if (paused)
            {
                return;
            }
            if (Rigidbody != null)
            {
                // Overwrites the physics velocity every step, so only Navigation's speed and
                // heading move the body.
                Rigidbody.velocity = transform.forward * currentSpeed;
            }
        }

        public virtual void OnWithinStoppingDistance()
        {
        }

        public virtual void OnPathComplete()
        {
            if (_waypoints.Count == 0)
            {
                return;
            }
            // Advances with wrap-around. With 3 waypoints, index 2 goes back to 0. The loop never
            // ends on its own.
            _currentWayPoint = (_currentWayPoint + 1) % _waypoints.Count;
            targetPos = _waypoints[_currentWayPoint];
            navAgent.SetDestination(targetPos);
            targetSet = true;
        }

        public virtual void OnClickEvent()
        {
        }

        /// <summary>
        /// Converts the agent's desired velocity into local space. Speed eases toward its absolute
        /// forward part, so a target behind still gives forward motion. When the target is mostly
        /// behind (z&lt;0 and |z|&gt;|x|), the turn rate aims at RotationMultiplier*z, making the
        /// ship swing round rather than reverse. Otherwise it aims at RotationMultiplier*x.
        /// Example: local (x=5, z=10) with multiplier 2 aims at 10°/s, approached at
        /// Time.deltaTime*RotationSpeed per frame.
        /// </summary>
        protected virtual void Navigation()
        {
            var localDesiredVelocity = transform.InverseTransformDirection(navAgent.desiredVelocity);

            var newSpeed = Mathf.Abs(localDesiredVelocity.z);
            if (newSpeed != currentSpeed)
            {
                currentSpeed = Mathf.Lerp(currentSpeed, newSpeed, Time.deltaTime * Acceleration);
            }

            if (localDesiredVelocity.z < 0 && Mathf.Abs(localDesiredVelocity.z) > Mathf.Abs(localDesiredVelocity.x))
            {
                currentRotation = Mathf.Lerp(currentRotation, RotationMultiplier * localDesiredVelocity.z, Time.deltaTime * RotationSpeed);
            }
            else if (localDesiredVelocity.x != currentRotation)
            {
                currentRotation = Mathf.Lerp(currentRotation, RotationMultiplier * localDesiredVelocity.x, Time.deltaTime * RotationSpeed);
            }
            transform.Rotate(Vector3.up * Time.deltaTime * currentRotation);
        }

        /// <summary>
        /// While paused the agent is never toggled. A request to deactivate becomes a target at the
        /// current position instead.
        /// </summary>
        protected void NavAgentSetActive(bool active)
        {
            if (paused)
            {
                if (!active)
                {
                    SetTarget(_transform.position);
                }
            }
            else
            {
                navAgent.enabled = active;
            }
        }

        /// <summary>
        /// Pausing saves and zeroes both Rigidbody velocities. Resuming restores them and calls
        /// SetTarget(targetPos), which sets targetSet and raises OnTargetSet even for a character
        /// that had already arrived.
        /// </summary>
        protected virtual void OnMapPaused(bool _paused)
        {
            if (_paused)
            {
                pausedVelocity = Rigidbody.velocity;
                pausedAngularVelocity = Rigidbody.angularVelocity;
                Rigidbody.velocity = new Vector3(0, 0, 0);
                Rigidbody.angularVelocity = new Vector3(0, 0, 0);
                paused = _paused;
            }
            else
            {
                Rigidbody.velocity = pausedVelocity;
                Rigidbody.angularVelocity = pausedAngularVelocity;
                paused = _paused;
                SetTarget(targetPos);
            }
        }

        /// <summary>
        /// Applies the layer to the object and all of its children.
        /// </summary>
        protected void SetMeshLayer(GameObject go, int layerIndex)
        {
            UtilityFunctions.SetLayerRecursively(go, layerIndex, -1);
        }
    }
}
