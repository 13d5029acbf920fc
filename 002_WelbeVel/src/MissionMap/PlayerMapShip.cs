/*
 * Drives the player's ship on the mission map. It turns touch, drag and release events from
 * MissionMapEvents into one of three goals: a plain route, a locked enemy or a locked map
 * location. It draws that route with a LineRenderer and a destination sprite, and counts down to
 * combat while an enemy stays close. The touch handlers write lockedTarget, lockedTransform and
 * targetType; each frame Update re-aims at a locked enemy, lets the base class move the ship, runs
 * UpdateCombat and redraws the path. Map icons reach this class only through OnRegisterMapIcon and
 * OnRemoveMapIcon, which keep the mapLocations array that every nearest-location search scans.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.Pirates.Enums;

namespace MissionMap {
	public class PlayerMapShip : MapCharacter {
		#region Public & Serialized Data

		public ShipType ShipType;

		public Texture lineTexture;
		public Texture lineEnemyTexture;

		public Transform DefaultLocation;
		public AudioClip EnemyAttackSound;

		#endregion
		#region Private Fields

		[SerializeField] private SpriteRenderer targetSprite;
		[SerializeField] private Transform playerMarker;

		/// <summary>
		/// Squared distances, compared with Vector3.SqrMagnitude: 4900 is 70 units for a locked
		/// target and 11025 is 105 units for pursuing enemies.
		/// </summary>
		private const float COMBAT_RANGE = 4900;
		private const float PERSUE_COMBAT_RANGE = 11025;

		/// <summary>
		/// Seconds an enemy must stay in range before combat starts; at 0.875 s after the start,
		/// the progress sent to UpdateCombatTimer reads 0.5.
		/// </summary>
		private const float COMBAT_TIMER_DURATION = 1.75F;
		private const float VISUAL_PATH_SMOOTHNESS = 1F;
		/// <summary>
		/// Also squared: 3600 means a touch within 60 units of the ship counts as touching it, and
		/// a point within 60 units of a selectable icon snaps to that location.
		/// </summary>
		private const float SHIP_CLICK_DISTANCE = 3600F;
		private const float LOCATION_TOUCH_DISTANCE = 3600F;

		private const string COLLISION_LAYER = "MapShip";
		/// <summary>
		/// Resolved from COLLISION_LAYER in Awake and passed to SpawnMesh.
		/// </summary>
		private int collisionLayerIndex;

		/// <summary>
		/// Root of a locked enemy ship or the transform of a locked map icon; lockedTarget says
		/// whether it is in use and targetType says which kind it is.
		/// </summary>
		private Transform lockedTransform;
		private bool lockedTarget;

		private TargetType targetType;
		private IconType targetIconType;

		private Camera mapCamera;
		private LineRenderer lineRenderer;
		private Vector3[] pathPoints;
		private bool drawingPath;
		/// <summary>
		/// Counts touches in the current gesture; more than one marks the gesture as a drag, so the
		/// release does not set a route.
		/// </summary>
		private int touchCount;

		private TriggerObject playerTrigger;
		/// <summary>
		/// Countdown state: while initiatingCombat is true, initiateCombatTime holds when the
		/// countdown began and combatTarget holds the ship it runs against.
		/// </summary>
		private bool initiatingCombat;
		private float initiateCombatTime;
		private Transform combatTarget;
		/// <summary>
		/// Gets each ship that combat started with, and is cleared whenever a countdown is
		/// cancelled.
		/// </summary>
		private List<Transform> oldCombatTargets = new List<Transform>();

		/// <summary>
		/// Array copy of mapLocationsList, rebuilt on every register or removal; all index loops
		/// and SetLocationTarget(int) read this array.
		/// </summary>
		private MapIcon[] mapLocations;
		private List<MapIcon> mapLocationsList = new List<MapIcon>();

		/// <summary>
		/// Enemies announced by the pursuit events, matched by instance ID; inPersuit stays true
		/// while either list holds an entry.
		/// </summary>
		private List<Transform> persuingEnemies = new List<Transform>();
		private List<Transform> persistantEnemies = new List<Transform>();
		private List<GenericTarget> additionalTargets;

		protected bool touchStartedOnPlayer;
		protected bool dragStarted;
		[SerializeField] public LayerMask WaterLayer;
		[SerializeField] public LayerMask EnemyLayer;

		/// <summary>
		/// True for five seconds after the attack sound plays, so the sound cannot repeat in that
		/// window.
		/// </summary>
		private bool enemyAttackDelay;
		private const float WIDTH_MIN = 1F;
		private const float WIDTH_MAX = 3F;
		/// <summary>
		/// As zoom goes from 0 to 1, the path width goes from 1 to 3 and the texture tiling goes
		/// from 0.2 down to 0.06.
		/// </summary>
		private const float PATH_TILING_MIN = 0.2F;
		private const float PATH_TILING_MAX = 0.06F;

		private const float TARGET_SCALE_MIN = 10F;
		private const float TARGET_SCALE_MAX = 30F;
		/// <summary>
		/// Squared distance a path corner must exceed from the one before it to be drawn; DrawPath
		/// checks it from the third corner on.
		/// </summary>
		public float MinLineDist = 1;

		public class GenericTarget
			{
				public Transform Transform;

				public GenericTarget(Transform transform)
				{
					Transform = transform;
				}
			}
		/// <summary>
		/// Record whether the running countdown came from a pursuing or a persistent enemy;
		/// StartCombat reads them to pick which combat event to raise.
		/// </summary>
		private bool inPersuit;
		private bool persutCombatInitiated;
		private bool persistantCombatInitiated;
		 /// <summary>
		 /// Prefab instantiated once per companion; it must carry an AllyMapShip component.
		 /// </summary>
		 public GameObject compagnion;


		#endregion

		public enum TargetType {
			Enemy,
			Location
		}

		#region MonoBehaviour Functions
		/// <summary>
		/// Each subscription here has a matching removal in OnDisable; keep the two lists in step,
		/// or a disabled ship keeps receiving map input.
		/// </summary>
		protected override void OnEnable() {
			base.OnEnable();

			MissionMapEvents.OnMapDrag += UpdatePosition;
			MissionMapEvents.OnMapTouch += MapTouched;
			MissionMapEvents.OnMapRelease += MapReleased;
			MissionMapEvents.OnRequestPlayer += OnRequestPlayer;
			MissionMapEvents.OnShipBecameInactive += OnShipEnteringDestination;

			MissionMapEvents.OnRegisterMapIcon += OnRegisterMapIcon;
			MissionMapEvents.OnRemoveMapIcon += OnRemoveMapIcon;
			MissionMapEvents.OnPortClicked += OnPortClicked;

			MissionMapEvents.OnCameraZoom += OnCameraZoom;
			MissionMapEvents.OnEnemyPersue += MissionMapEvents_OnEnemyPersue;
			MissionMapEvents.OnEnemyPersuePersistant += MissionMapEvents_OnEnemyPersuePersistant;
			MissionMapEvents.OnDespawnConvoyAttacker += MissionMapEvents_OnDespawnConvoyAttacker;
			MissionMapEvents.OnEnemyPassive += MissionMapEvents_OnEnemyPassive;
		}

		protected override void OnDisable() {
			base.OnDisable();

			MissionMapEvents.OnMapDrag -= UpdatePosition;
			MissionMapEvents.OnMapTouch -= MapTouched;
			MissionMapEvents.OnMapRelease -= MapReleased;
			MissionMapEvents.OnRequestPlayer -= OnRequestPlayer;
			MissionMapEvents.OnShipBecameInactive -= OnShipEnteringDestination;

			MissionMapEvents.OnRegisterMapIcon -= OnRegisterMapIcon;
			MissionMapEvents.OnRemoveMapIcon -= OnRemoveMapIcon;
			MissionMapEvents.OnPortClicked -= OnPortClicked;

			MissionMapEvents.OnCameraZoom -= OnCameraZoom;
			MissionMapEvents.OnEnemyPersue -= MissionMapEvents_OnEnemyPersue;
			MissionMapEvents.OnEnemyPersuePersistant -= MissionMapEvents_OnEnemyPersuePersistant;
			MissionMapEvents.OnDespawnConvoyAttacker -= MissionMapEvents_OnDespawnConvoyAttacker;
			MissionMapEvents.OnEnemyPassive -= MissionMapEvents_OnEnemyPassive;
		}

		// Use this for initialization
		protected override void Awake() {
			base.Awake();

			// Disable the NavmeshAgent
			navAgent.enabled = false;

			// Layer index the spawned ship mesh is put on.
			collisionLayerIndex = LayerMask.NameToLayer(COLLISION_LAYER);

			// Stage current position
			if (PlayerData.LocationSet.Property) {
				// Restores the spot saved by StartCombat before a battle.
				_transform.position = PlayerData.MapLocation;
				_transform.eulerAngles = PlayerData.MapRotation;
			} else {
				_transform.position = DefaultLocation.position;
				_transform.rotation = DefaultLocation.rotation;
			}

			// Height always comes from DefaultLocation, whichever source gave x and z.
			_transform.position = new Vector3(_transform.position.x, DefaultLocation.position.y, _transform.position.z);
			targetPos = _transform.position;

			// Define active bools
			dragStarted = false;

			// Instantiate path drawing
			drawingPath = false;

			// Instantiate parameters for combat
			initiatingCombat = false;

			// Fetch the LineRenderer of the player ship
			lineRenderer = GetComponentInChildren<LineRenderer>();
			targetSprite.enabled = false;

			// Detached so the destination sprite and the player marker do not move or turn with
			// the ship; LateUpdate moves the marker by hand.
			targetSprite.transform.SetParent(null);
			playerMarker.SetParent(null);

			playerMarker.gameObject.SetActive(true);

			playerMarker.eulerAngles = new Vector3(playerMarker.eulerAngles.x, -0, playerMarker.eulerAngles.z);

			// Set starting widths
			lineRenderer.startWidth = lineRenderer.endWidth = 1.5F;

			// Set the missionCamera
			mapCamera = Camera.main;

			// Fetch the Player Trigger
			playerTrigger = GetComponentInChildren<TriggerObject>();

			// Instantiate MapLocations
			mapLocations = new MapLocation[0];

			touchCount = 0;

			// Spawn into the correct ship
			SpawnMesh(Account.Instance.CurrentShipId.Property, collisionLayerIndex, Factions.None);
		}

		/// <summary>
		/// Companions are spawned here, after Awake has already run SpawnMesh.
		/// </summary>
		protected override void Start() {
			base.Start();
			SpawnCompagnions();
		}

		/// <summary>
		/// Spawns one AllyMapShip per companion ID at companion spawn point i. It returns early
		/// when the ship data has no companion list or no ShipInfo is found among the children.
		/// </summary>
		protected virtual void SpawnCompagnions() {
			string[] companions = Account.Instance.CurrentPlayerShipData.Companions;
			if (companions == null)
				return;

			int size = companions.Length;
			ShipInfo shipInfo = GetComponentInChildren<ShipInfo>();

			if (shipInfo == null)
				return;

			Transform[] cTransforms = shipInfo.CompanionSpawnPoints;

			for (int i = 0; i < size; i++) {
				AllyMapShip wm = Instantiate<GameObject>(compagnion, shipInfo.GetCompanionSpawnPosition(i), transform.rotation).GetComponent<AllyMapShip>();
				wm.SpawnShip(companions[i]);
				// A companion with zero health is spawned but left inactive.
				wm.gameObject.SetActive(PlayerData.GetCompanionHealth(i) > 0);
			}
		}

		/// <summary>
		/// Paused frames skip UpdateCombat, so a running countdown neither advances nor cancels,
		/// but a locked enemy is still followed and the path still drawn.
		/// </summary>
		protected override void Update() {
			if (paused) {

				// Fix, something is setting the target to escort target, not sure what...
				if (lockedTarget && targetType == TargetType.Enemy) {
					// SetMapTarget keeps the lock, so re-aiming at the enemy's current position
					// every frame lets the route follow a moving ship.
					SetMapTarget(lockedTransform.position);
				}

				// Move the player to its respective position
				base.Update();

				// Draw the player path
				DrawPath();
				return;
			}
			// Fix, something is setting the target to escort target, not sure what...
			if (lockedTarget && targetType == TargetType.Enemy) {
				SetMapTarget(lockedTransform.position);
			}

			// Move the player to its respective position
			base.Update();

			// Update combat timer
			UpdateCombat();

			// Draw the player path
			DrawPath();

		}
		/// <summary>
		/// Follows the ship in x and z but keeps the marker's own height, because the marker is no
		/// longer a child of the ship.
		/// </summary>
		private void LateUpdate() {
			playerMarker.position = new Vector3(_transform.position.x, playerMarker.position.y, _transform.position.z);
		}
		#endregion

		#region Mouse / Touch Events
		/// <summary>
		/// Handles a press in priority order: snap to a selectable location within 60 units, else
		/// lock an enemy under the finger, else note that the touch began on the ship. A press that
		/// misses the water layer does nothing.
		/// </summary>
		private void MapTouched(Vector3 touchPos) {
			// A single touch resets the count to 1; each extra finger adds one, and dragStarted
			// turns true from the second finger on.
			if (Input.touchCount <= 1)
				touchCount = 1;
			else
				touchCount += 1;

			dragStarted = (touchCount > 1) ? true : false;

			Ray ray = mapCamera.ScreenPointToRay(touchPos);
			if (!Physics.Raycast(ray, out RaycastHit hit, 1000F, WaterLayer))
				return;

			// First, check if there are tiles near and..

			float additionalDist = float.PositiveInfinity;
			float dist;
			int tileIndex = -1;
			// Finds the nearest selectable icon by squared distance to the hit point; with no
			// selectable icon, tileIndex stays -1.
			for (int i = 0; i < mapLocations.Length; i++) {
				if (mapLocations[i].Selectable) {
					if (additionalDist > (dist = Vector3.SqrMagnitude(mapLocations[i].transform.position - hit.point))) {
						additionalDist = dist;
						tileIndex = i;
					}
				}
			}

			if (tileIndex != -1 && additionalDist < LOCATION_TOUCH_DISTANCE) {
				SetLocationTarget(tileIndex);
				return;
			}

			// Second, check if it is close to an enemy ship
			if (Physics.Raycast(ray, out RaycastHit enemyHit, 1000F, EnemyLayer)) {
				SetEnemyTarget(enemyHit.transform);
				return;
			}

			// Third, check if player ship has been touched
			if (Vector3.SqrMagnitude(hit.point - _transform.position) < SHIP_CLICK_DISTANCE) {
				touchStartedOnPlayer = true;
				return;
			}
		}

		/// <summary>
		/// Hands shopData to every IMenuData component on the menu's rect before opening the menu;
		/// with null shopData the menu opens without that step.
		/// </summary>
		protected WelbeVel.UI.MenuInfo OpenMenu (string menuName, WelbeVel.Hub.ShopData shopData) {
			if (shopData != null) {
				WelbeVel.UI.MenuInfo menuInfo = WelbeVel.UI.MenuManager.Instance.GetMenuInfo(menuName, true);

				if (menuInfo != null && menuInfo.MenuRect != null) {
					foreach (WelbeVel.Hub.IMenuData menuData in menuInfo.MenuRect.GetComponents<WelbeVel.Hub.IMenuData>())
						menuData.MenuData = shopData;
				}
			}
			return WelbeVel.UI.MenuManager.Instance.OpenMenu(menuName, true, true);
		}

		/// <summary>
		/// Ends a gesture. A tap that starts and ends on the ship enters a nearby location; a tap
		/// elsewhere without dragging sets a NavMesh route.
		/// </summary>
		private void MapReleased(Vector3 releasePos) {
			var cameraTarget = MissionMapEvents.RequestCameraTargetType();
			// Reset path draw
			--touchCount;
			drawingPath = false;

			Ray ray = mapCamera.ScreenPointToRay(releasePos);
			if (Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, WaterLayer)) {
				// Check if the ship got pressed and not dragged
				if (touchStartedOnPlayer && Vector3.SqrMagnitude(hit.point - _transform.position) < SHIP_CLICK_DISTANCE) {
					if (!dragStarted) {
						float additionalDist = float.PositiveInfinity;
						float dist;
						int tileIndex = -1;
						for (int i = 0; i < mapLocations.Length; i++) {
							if (mapLocations[i].Selectable) {
								if (additionalDist > (dist = Vector3.SqrMagnitude(mapLocations[i].transform.position - hit.point))) {
									additionalDist = dist;
									tileIndex = i;
								}
							}
						}

						if (tileIndex != -1 && Vector3.SqrMagnitude(hit.point - mapLocations[tileIndex].transform.position) < LOCATION_TOUCH_DISTANCE) {
							// Treasure icons store their ID in PlayerData before the treasure
							// event; other icons are entered only if they are a
							// SettlementMissionMapLocation.
							if (mapLocations[tileIndex] is global::MissionMap.MapTreasure) {
								MapTreasure treasure = mapLocations[tileIndex] as global::MissionMap.MapTreasure;
								PlayerData.CurrentTreasureID = treasure.TreasureID;
								MissionMapEvents.EnterTreasureLocation();
							} else {
								SettlementMissionMapLocation location = mapLocations[tileIndex] as SettlementMissionMapLocation;
								if (location != null)
									location.ForceEnterLocation();
							}
						}
						// If the ship hasn't been dragged, it has been touched.
					}

					touchStartedOnPlayer = false;

					// While the camera follows an enemy, tapping the ship clears the enemy lock.
					if (cameraTarget == CameraTarget.Enemy)
						SetEnemyTarget();

					MissionMapEvents.PlayerClicked();
					return;
				} else if (!dragStarted) {
					float additionalDist = float.PositiveInfinity;
					float dist;
					int tileIndex = -1;
					for (int i = 0; i < mapLocations.Length; i++) {
						if (mapLocations[i] != null) {
							if (mapLocations[i].Selectable) {
								if (additionalDist > (dist = Vector3.SqrMagnitude(mapLocations[i].transform.position - hit.point))) {
									additionalDist = dist;
									tileIndex = i;
								}
							}
						}
					}

					// Only taps farther than 60 units from every selectable icon and not on an
					// enemy set a route, because MapTouched already handled those cases when the
					// finger went down.
					if (tileIndex == -1 || Vector3.SqrMagnitude(hit.point - mapLocations[tileIndex].transform.position) > LOCATION_TOUCH_DISTANCE) {
						// Check if not an enemy target
						if (!Physics.Raycast(ray, out RaycastHit enemyHit, float.PositiveInfinity, EnemyLayer)) {
							// Otherwise, start setting up the route
							if (NavMesh.SamplePosition(hit.point, out NavMeshHit path, 1000F, -1) && Vector3.SqrMagnitude(path.position - _transform.position) > MIN_DESTINATION_DISTANCE) {
								NavAgentSetActive(true);

								// An existing lock is released first, so a tap on open water
								// replaces an enemy or location target with a plain route.
								if (lockedTarget) {
									SetTargetsNull();
								}

								SetMapTarget(path.position);
							}
						}
					}
				}
			}

			touchStartedOnPlayer = false;
		}

		/// <summary>
		/// Handles dragging. A drag that starts away from the ship moves the camera; one that
		/// starts on the ship draws a route that snaps to nearby locations. Once drawing, passing
		/// over an enemy locks it.
		/// </summary>
		private void UpdatePosition(Vector3 dragPosition, Vector3 dragDelta) {
			var cameraTarget = MissionMapEvents.RequestCameraTargetType();
			// Update current drag position target
			Ray ray = mapCamera.ScreenPointToRay(dragPosition);

			dragStarted = true;

			// The enemy raycast is tried only after path drawing has begun, so camera drags across
			// enemies never lock them.
			if (drawingPath && Physics.Raycast(ray, out RaycastHit enemyHit, float.PositiveInfinity, EnemyLayer))
				SetEnemyTarget(enemyHit.transform);
			else if (Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, WaterLayer)) {
				// Check if we can already start drawing
				if (!drawingPath) {
					// Drawing starts only within 60 units of the ship; in free camera mode it also
					// needs the press to have begun on the ship, otherwise the drag pans the
					// camera.
					if (Vector3.SqrMagnitude(hit.point - _transform.position) > SHIP_CLICK_DISTANCE) {
						MissionMapEvents.CameraDrag(dragPosition, dragDelta);
						return;
					} else if (cameraTarget == CameraTarget.Free && !touchStartedOnPlayer) {
						MissionMapEvents.CameraDrag(dragPosition, dragDelta);
						return;
					}

					drawingPath = true;
				}

				float additionalDist = float.PositiveInfinity;
				float dist;
				int tileIndex = -1;
				for (int i = 0; i < mapLocations.Length; i++) {
					if (mapLocations[i].Selectable) {
						if (additionalDist > (dist = Vector3.SqrMagnitude(mapLocations[i].transform.position - hit.point))) {
							additionalDist = dist;
							tileIndex = i;
						}
					}
				}

				// Check if there is a destination
				if (tileIndex != -1 && additionalDist < LOCATION_TOUCH_DISTANCE) {
					// Snaps to a location within 60 units of the finger, which replaces any
					// earlier target.
					SetLocationTarget(tileIndex);
					return;
				}

				// If not, just adjust the player destination
				if (NavMesh.SamplePosition(hit.point, out NavMeshHit path, 1000F, -1) && Vector3.SqrMagnitude(path.position - _transform.position) > MIN_DESTINATION_DISTANCE) {
					NavAgentSetActive(true);

					if (lockedTarget) {
						SetTargetsNull();
					}

					SetMapTarget(path.position);
				}
			}
		}
		#endregion

		#region Custom Behavior

		/// <summary>
		/// Draws the route from the navigation agent's corners, or hides the line and sprite when
		/// no target is set. While paused, the end is replaced by endPoint so the line reaches the
		/// chosen target.
		/// </summary>
		protected void DrawPath() {
			if (!targetSet) {
				if (targetSprite.enabled || lineRenderer.enabled) {
					targetSprite.enabled = false;
					lineRenderer.enabled = false;
				}

				return;
			}

			// Fetch path points
			pathPoints = navAgent.path.corners;
			List<Vector3> line = new List<Vector3>();

			// A path with two or more corners gets endPoint as its last corner; an empty path
			// becomes a straight line from the ship to endPoint.
			if (paused && targetSet && pathPoints.Length > 1 && pathPoints.Length != 0)
			{ pathPoints[pathPoints.Length - 1] = endPoint; }
			else if (paused && targetSet && pathPoints.Length < 1)
			{
				pathPoints = new Vector3[2];
				pathPoints[0] = this.transform.position;
				pathPoints[1] = endPoint;
			}

			// Corners are flattened to y = 0 and inserted at the front, so the line runs from
			// destination back to ship.
			for (int i = 0; i < pathPoints.Length; i++) {
				Vector3 point = pathPoints[i];
				point.y = 0;

				// Corners 0 and 1 are always kept; from index 2 on, a corner is kept only if its
				// squared distance to the previous corner exceeds MinLineDist.
				if (i - 1 > 0) {
					if (Vector3.SqrMagnitude(pathPoints[i] - pathPoints[i - 1]) > MinLineDist) {
						line.Insert(0, point);
					}
				} else {
					line.Insert(0, point);
				}
			}

			lineRenderer.positionCount = line.Count;
			lineRenderer.SetPositions(line.ToArray());

			// The sprite sits on the last corner and shows while paused or while the agent still
			// wants to move, so it hides once the ship stops.
			if (pathPoints.Length > 0 && (paused || navAgent.desiredVelocity != Vector3.zero)) {
				targetSprite.transform.position = pathPoints[pathPoints.Length - 1];  // Set destination icon at the end of the path
				targetSprite.enabled = true;
				lineRenderer.enabled = true;
			} else if (targetSprite.enabled || lineRenderer.enabled) {
				targetSprite.enabled = false;
				lineRenderer.enabled = false;
			}
		}

		/// <summary>
		/// Keeps PlayEnemyAttackSound from playing more than once in five seconds.
		/// </summary>
		private IEnumerator EnemyAttackDelay() {
			enemyAttackDelay = true;

			yield return new WaitForSeconds(5F);

			enemyAttackDelay = false;
		}

		private void PlayEnemyAttackSound() {
			if (!enemyAttackDelay) {
				AudioManager.Instance.PlayOneShot(EnemyAttackSound, 1.5F, SoundType.FX, 1F);
				StartCoroutine(EnemyAttackDelay());
			}
		}

		/// <summary>
		/// Starts, runs or cancels the combat countdown. With no countdown running, it checks
		/// pursuing enemies within 105 units, then a locked enemy within 70 units. A running
		/// countdown is cancelled when its target leaves range; otherwise combat starts once
		/// COMBAT_TIMER_DURATION passes.
		/// </summary>
		private void UpdateCombat() {
			if (!initiatingCombat) {
				// Check for persue combat
				if (inPersuit) {
					// Checks each trigger contact first against persistent enemies, which also
					// play the attack sound, then against pursuing ones, and stops at the first
					// match.
					for (int i = 0; i < playerTrigger.Collisions.Count; i++) {
						for (int j = persistantEnemies.Count - 1; j >= 0; j--) {
							if (playerTrigger.Collisions[i].Transform.root == persistantEnemies[j] && Vector3.SqrMagnitude(_transform.position - playerTrigger.Collisions[i].Transform.position) < PERSUE_COMBAT_RANGE) {
								initiatingCombat = true;
								PlayEnemyAttackSound();
								initiateCombatTime = Time.time;
								combatTarget = persistantEnemies[j];
								persutCombatInitiated = persistantCombatInitiated = true;
								return;
							}
						}

						// Reached only when no persistent enemy matched this contact, so the flag
						// set above cannot survive into a pursuer match.
						persistantCombatInitiated = false;

						for (int j = persuingEnemies.Count - 1; j >= 0; j--) {
							if (playerTrigger.Collisions[i].Transform.root == persuingEnemies[j] && Vector3.SqrMagnitude(_transform.position - playerTrigger.Collisions[i].Transform.position) < PERSUE_COMBAT_RANGE) {
								initiatingCombat = true;
								initiateCombatTime = Time.time;
								combatTarget = persuingEnemies[j];
								persutCombatInitiated = true;
								return;
							}	
						}
					}
					persutCombatInitiated = false;
				}

				// If no target exists, do not check for combat
				if (!lockedTarget || lockedTransform == null || targetType != TargetType.Enemy)
					return;

				// Check for targeted combat
				for (int i = 0; i < playerTrigger.Collisions.Count; i++) {
					// Compares roots, so a contact with any child collider of the locked ship
					// counts.
					if (playerTrigger.Collisions[i].Transform.root == lockedTransform.root && Vector3.SqrMagnitude(_transform.position - playerTrigger.Collisions[i].Transform.position) < COMBAT_RANGE) {
						initiatingCombat = true;
						initiateCombatTime = Time.time;
						combatTarget = lockedTransform;
						break;
					}
				}
			} else if (persutCombatInitiated) {
				// Update / Travel timer
				MissionMapEvents.UpdateCombatTimer(Mathf.Clamp01((Time.time - initiateCombatTime) / COMBAT_TIMER_DURATION), IconType.Combat);

				// Check if in combat, otherwise, deactivate and cancel
				if (Vector3.SqrMagnitude(_transform.position - combatTarget.position) > PERSUE_COMBAT_RANGE) {
					MissionMapEvents.UpdateCombatTimer(0F, targetIconType);
					initiatingCombat = false;
					combatTarget = null;
					oldCombatTargets.Clear();
					persutCombatInitiated = false;
					persistantCombatInitiated = false;

				} else if (Time.time - initiateCombatTime > COMBAT_TIMER_DURATION) {

					// Pursuit countdown finished: the enemy's data goes to PlayerData before
					// combat loads. The route is cleared only if this ship was also the locked
					// enemy.
					MapShip mapShip = combatTarget.root.GetComponent<MapShip>();
					PlayerData.CurrentEnemy = mapShip.ShipData;

					StartCombat(mapShip);
					MissionMapEvents.UpdateCombatTimer(0F, targetIconType);
					initiatingCombat = false;
					oldCombatTargets.Add(combatTarget);
					combatTarget = null;

					// Cancel location target
					if (targetType == TargetType.Enemy && mapShip.Transform == lockedTransform)
						SetTargetsNull();
				}
			} else if(lockedTransform != combatTarget || Vector3.SqrMagnitude(_transform.position - combatTarget.position) > COMBAT_RANGE) {
				// Otherwise check if still in combat range
				MissionMapEvents.UpdateCombatTimer(0F, targetIconType);
				// A targeted countdown cancels when the lock moves to another transform or the
				// target goes beyond 70 units.
				initiatingCombat = false;
				combatTarget = null;
				oldCombatTargets.Clear();
			} else {
				// Update / Travel timer
				MissionMapEvents.UpdateCombatTimer(Mathf.Clamp01((Time.time - initiateCombatTime) / COMBAT_TIMER_DURATION), targetIconType);

				// Begin combat
				if (Time.time - initiateCombatTime > COMBAT_TIMER_DURATION) {

					// Targeted countdown finished: starts combat and always releases the current
					// target afterwards.
					MapShip mapShip = combatTarget.root.GetComponent<MapShip>();
					PlayerData.CurrentEnemy = mapShip.ShipData;

					StartCombat(mapShip);
					MissionMapEvents.UpdateCombatTimer(0F, targetIconType);
					initiatingCombat = false;
					oldCombatTargets.Add(combatTarget);
					combatTarget = null;

					// Cancel location target
					SetTargetsNull();
				}
			}
		}

		#endregion

		#region ILocationTarget
		public override void OnWithinStoppingDistance() {
		}

        /// <summary>
        /// When the locked ship reports itself inactive, the enemy lock is dropped.
        /// </summary>
        private void OnShipEnteringDestination(Transform ship) {
	        if (lockedTarget && ship.transform.root == lockedTransform)
		        SetEnemyTarget();
        }
		#endregion

		#region Custom Public Methods
		/// <summary>
		/// Clears location highlights but not the lock, so Update can call it each frame for a
		/// locked enemy.
		/// </summary>
		private void SetMapTarget(Vector3 mapTarget) {
			SetLocationTargetsNull();
			SetTarget(mapTarget);
		}

		/// <summary>
		/// Clears whichever kind of target is set by calling the clearing form of its setter.
		/// </summary>
		private void SetTargetsNull() {
			targetIconType = IconType.None;
			switch (targetType) {
				case TargetType.Enemy:
					SetEnemyTarget();
					break;
				case TargetType.Location:
					SetLocationTarget();
					break;
				default:
					SetTargetNull();
					break;
			}
		}

		/// <summary>
		/// Drops the lock, stops the agent and announces the release; it is the same clearing as
		/// SetEnemyTarget(null).
		/// </summary>
		private void SetTargetNull() {
			SetLocationTargetsNull();
			lineRenderer.material.SetTexture("_MainTex", lineTexture);

			lockedTarget = false;
			lockedTransform = null;

			targetSet = false;
			NavAgentSetActive(false);

			MissionMapEvents.ShipTargetReleased();
		}

		/// <summary>
		/// With null, clears the lock and announces the release. Otherwise it locks the root of the
		/// given transform and switches to the enemy line texture. It sets no destination itself;
		/// Update supplies one every frame.
		/// </summary>
		private void SetEnemyTarget(Transform enemy = null) {
			SetLocationTargetsNull();

			if (enemy == null) {
				lineRenderer.material.SetTexture("_MainTex", lineTexture);

				lockedTarget = false;
				lockedTransform = null;

				targetSet = false;
				NavAgentSetActive(false);

				MissionMapEvents.ShipTargetReleased();
				return;
			}

			NavAgentSetActive(true);
			lineRenderer.material.SetTexture("_MainTex", lineEnemyTexture);

			lockedTarget = true;
			targetType = TargetType.Enemy;
			// The icon type is read from the hit transform itself, while the lock uses its root.
			MapCharacter mapCharacter = enemy.GetComponent<MapCharacter>();
			targetIconType = (mapCharacter != null) ? mapCharacter.IconType : IconType.None;
			lockedTransform = enemy.transform.root;

			// Send target event
			MissionMapEvents.ShipTargeted(lockedTransform);
		}

		/// <summary>
		/// With -1, clears the lock. Otherwise it locks the icon at that index in mapLocations,
		/// marks it targeted and sets the destination once.
		/// </summary>
		private void SetLocationTarget(int locationIndex = -1) {
			SetLocationTargetsNull();
			// Raised on every call, including when a new location is locked, so any enemy-target
			// listeners let go.
			MissionMapEvents.ShipTargetReleased();

			if (locationIndex == -1) {
				lineRenderer.material.SetTexture("_MainTex", lineTexture);

				lockedTarget = false;
				lockedTransform = null;

				targetSet = false;
				NavAgentSetActive(false);

				return;
			}

			NavAgentSetActive(true);
			lineRenderer.material.SetTexture("_MainTex", lineEnemyTexture);

			lockedTarget = true;
			targetType = TargetType.Location;
			lockedTransform = mapLocations[locationIndex].transform;
			mapLocations[locationIndex].isTargeted = true;

			SetTarget(lockedTransform.position);
		}

		private void SetLocationTargetsNull() {
			for (int i = 0; i < mapLocations.Length; i++) {
				mapLocations[i].isTargeted = false;
			}
		}

		/// <summary>
		/// Saves position and rotation for Awake to restore after combat, raises the persistent or
		/// pursuit combat event when one applies, then loads the target's mission menu.
		/// </summary>
		private void StartCombat(MapShip target) {
			PlayerData.MapLocation = _transform.position;
			PlayerData.MapRotation = _transform.eulerAngles;

			if (persistantCombatInitiated) {
				MissionMapEvents.SetPersistantCombat();
			} else if (persutCombatInitiated){
				MissionMapEvents.SetPersuitCombat();
			}

			target.LoadMissionMenu();
		}

		private Transform OnRequestPlayer() {
			return transform;
		}

		/// <summary>
		/// Only transforms carrying a MapIcon are added; the array copy is rebuilt so later index
		/// loops see it.
		/// </summary>
		private void OnRegisterMapIcon(Transform iconTransform, Database.Location location, Vector2 offset) {
			MapIcon mapIcon = iconTransform.GetComponent<MapIcon>();
			if (mapIcon != null) {
				mapLocationsList.Add(mapIcon);
				mapLocations = mapLocationsList.ToArray();
			}
		}

		/// <summary>
		/// A transform without a MapIcon, or one never added, leaves the list unchanged, but the
		/// array is still rebuilt.
		/// </summary>
		private void OnRemoveMapIcon(Transform iconTransform) {
			mapLocationsList.Remove(iconTransform.GetComponent<MapIcon>());
			mapLocations = mapLocationsList.ToArray();
		}


		/// <summary>
		/// Locks each hub icon that is not a settlement; if several match, the last in mapLocations
		/// wins because each call replaces the previous lock.
		/// </summary>
		private void OnPortClicked() {
			for (int i = 0; i < mapLocations.Length; i++) {
				if (mapLocations[i].newLoc != null && mapLocations[i].newLoc.LocationType == LocationType.Hub && !(mapLocations[i] is SettlementMissionMapLocation))
					SetLocationTarget(i);
			}
		}

		/// <summary>
		/// Maps zoom linearly onto width, tiling and sprite scale; at zoom 0.5 the width is 2, the
		/// tiling is 0.13 and the sprite scale is 20.
		/// </summary>
		private void OnCameraZoom(float zoom) {
			float sprScale = TARGET_SCALE_MIN + (TARGET_SCALE_MAX - TARGET_SCALE_MIN) * zoom;

			lineRenderer.startWidth = lineRenderer.endWidth = WIDTH_MIN + (WIDTH_MAX - WIDTH_MIN) * zoom;
			lineRenderer.material.SetTextureScale("_MainTex", new Vector2(PATH_TILING_MIN + (PATH_TILING_MAX - PATH_TILING_MIN) * zoom, 1));
			targetSprite.transform.localScale = new Vector3(sprScale, sprScale, sprScale);
		}
		#endregion

		#region Event Delegates
		/// <summary>
		/// A new pursuer plays the attack sound and turns on pursuit checks; a repeat notice for
		/// the same instance is ignored.
		/// </summary>
		private void MissionMapEvents_OnEnemyPersue(Transform enemy) {
			if (persuingEnemies.FindIndex(x => x.GetInstanceID() == enemy.GetInstanceID()) == -1) {
				PlayEnemyAttackSound();
				persuingEnemies.Add(enemy);
				inPersuit = true;
			}
		}

		/// <summary>
		/// Adds the enemy without sound; the sound plays when UpdateCombat starts a countdown
		/// against it.
		/// </summary>
		private void MissionMapEvents_OnEnemyPersuePersistant(Transform enemy) {
			if (persistantEnemies.FindIndex(x => x.GetInstanceID() == enemy.GetInstanceID()) == -1) {
				persistantEnemies.Add(enemy);
				inPersuit = true;
			}
		}

		/// <summary>
		/// Removes a known persistent enemy and ends pursuit once both lists are empty.
		/// </summary>
		private void MissionMapEvents_OnDespawnConvoyAttacker(Transform enemy) {
			if (persistantEnemies.FindIndex(x => x.GetInstanceID() == enemy.GetInstanceID()) != -1) {
				persistantEnemies.Remove(enemy);
				if (persuingEnemies.Count == 0 && persistantEnemies.Count == 0) {
					inPersuit = false;
				}
			}
		}

		/// <summary>
		/// Removes the enemy from the pursuers and cancels any pursuit-started countdown, whichever
		/// enemy that countdown was running against.
		/// </summary>
		private void MissionMapEvents_OnEnemyPassive(Transform enemy) {
			persuingEnemies.RemoveAll(x => x.GetInstanceID() == enemy.GetInstanceID());
			if (persutCombatInitiated) {
				MissionMapEvents.UpdateCombatTimer(0F, targetIconType);
				initiatingCombat = false;
				combatTarget = null;
				oldCombatTargets.Clear();
				persutCombatInitiated = false;
			}
			if (persuingEnemies.Count == 0 && persistantEnemies.Count == 0) {
				inPersuit = false;
			}
		}
		#endregion
	}
}
