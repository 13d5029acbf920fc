/*
 * Works as a static event hub for the mission map: each public method raises the matching static
 * event declared at the bottom of the class, so map components can signal each other without
 * holding references. Listeners subscribe with += and unsubscribe with -=, as MissionMapIcons does
 * in OnEnable and OnDisable, and any code calls the method to raise the event. Every method checks
 * for a null event before invoking it, so a raise with no subscribers does nothing, or returns a
 * fallback for the request methods. Request methods hand back a value from the subscribed handler,
 * while RequestMazePoints and CameraMoveToTarget pass the caller's delegate on to the listener
 * instead.
 */
using System;
using static Database;
using UnityEngine;
using WelbeVel.Hub;
using WelbeVel.Quests;

namespace MissionMap
{
    public class MissionMapEvents
    {
        #region Combat
        /// <summary>
        /// Forwards the Transform reference itself, so every listener works on the same object and
        /// sees later changes to it and its children.
        /// </summary>
        public static void UpdateMazePoints(Transform points)
        {
            // An event field with no subscribers is null, so this check keeps the raise from
            // throwing NullReferenceException; with no listener the call is silently dropped, and
            // every raise method below follows the same pattern.
            if (OnUpdateMazePoints != null)
            {
                OnUpdateMazePoints(points);
            }
        }
        /// <summary>
        /// Asks for the points through a callback instead of a return value: cb goes to the
        /// listener, which decides when to invoke it. With no subscriber, cb is never called, so
        /// the caller must not depend on it running.
        /// </summary>
        public static void RequestMazePoints(Action<Transform> cb)
        {
            if(OnRequestMazePoint != null)
            {
                OnRequestMazePoint(cb);
            }
        }
        public static void MazeFinished()
        {
            if(OnMazeFinished != null)
            {
                OnMazeFinished();
            }
        }
        /// <summary>
        /// Only the Transform is sent here; listeners of OnStartCombatData are not notified, so a
        /// caller that needs both the target and its ship data must raise both events.
        /// </summary>
        public static void StartCombat(Transform target)
        {
            if (OnStartCombat != null)
            {
                OnStartCombat(target);
            }
        }

        public static void StartCombatData(EnemyShipData shipData)
        {
            if (OnStartCombatData != null)
            {
                OnStartCombatData(shipData);
            }
        }

        /// <summary>
        /// This event and the next two carry no data and this class keeps no state, so which combat
        /// mode is current is known only to the listeners.
        /// </summary>
        public static void SetPersuitCombat()
        {
            if (OnSetPersuitCombat != null)
            {
                OnSetPersuitCombat();
            }
        }

        public static void SetPersistantCombat()
        {
            if (OnSetPersistantCombat != null)
            {
                OnSetPersistantCombat();
            }
        }

        public static void EscapePersuitCombat()
        {
            if (OnEscapePersuitCombat != null)
            {
                OnEscapePersuitCombat();
            }
        }

        /// <summary>
        /// Passes the time value and icon type through unchanged; there is no clamping or range
        /// check here.
        /// </summary>
        public static void UpdateCombatTimer(float timeValue, IconType IconType)
        {
            if (OnUpdateCombatTimer != null)
            {
                OnUpdateCombatTimer(timeValue, IconType);
            }
        }

        /// <summary>
        /// Vector3 is a struct, so listeners get a copy of the position; no conversion or filtering
        /// of coordinates happens in this class.
        /// </summary>
        public static void MapTouch(Vector3 touchPos)
        {
            if (OnMapTouch != null)
            {
                OnMapTouch(touchPos);
            }
        }

        public static void MapRelease(Vector3 releasePos)
        {
            if (OnMapRelease != null)
            {
                OnMapRelease(releasePos);
            }
        }

        public static void MapDrag(Vector3 dragPos, Vector3 dragDelta)
        {
            if (OnMapDrag != null)
            {
                OnMapDrag(dragPos, dragDelta);
            }
        }

        /// <summary>
        /// Has the same signature as MapDrag but raises a separate event, so listeners of one never
        /// receive the other.
        /// </summary>
        public static void CameraDrag(Vector3 dragPos, Vector3 dragDelta)
        {
            if (OnCameraDrag != null)
            {
                OnCameraDrag(dragPos, dragDelta);
            }
        }

        /// <summary>
        /// Touch is a struct, so each listener gets a snapshot of both touches as they were when
        /// the event was raised.
        /// </summary>
        public static void MapPinch(Touch touchOne, Touch touchTwo)
        {
            if (OnMapPinch != null)
            {
                OnMapPinch(touchOne, touchTwo);
            }
        }
        #endregion


        #region CameraControl
        /// <summary>
        /// onComplete is handed to the listener rather than called here. With no subscriber it
        /// never runs, so a sequence that waits on it stops; with several subscribers each gets the
        /// same delegate and may call it.
        /// </summary>
        public static void CameraMoveToTarget(Transform targetPos, Action onComplete)
        {
            if (OnCameraMoveToTarget != null)
            {
                OnCameraMoveToTarget(targetPos, onComplete);
            }
        }

        /// <summary>
        /// Separate from CameraTargetChanged further down; raising this does not raise that event.
        /// </summary>
        public static void SetCameraTarget(CameraTarget camTarget)
        {
            if (OnSetCameraTarget != null)
            {
                OnSetCameraTarget(camTarget);
            }
        }
        #endregion CameraControl

        #region GlobalShipControl
        public static void ShipBecameInactive(Transform shipTransform)
        {
            if (OnShipBecameInactive != null)
            {
                OnShipBecameInactive(shipTransform);
            }
        }

        public static void ShipBecameActive(Transform shipTransform)
        {
            if (OnShipBecameActive != null)
            {
                OnShipBecameActive(shipTransform);
            }
        }

        public static void ShipPathComplete(Transform shipTransform)
        {
            if (OnShipPathComplete != null)
            {
                OnShipPathComplete(shipTransform);
            }
        }

        public static void ShipTargeted(Transform shipTransform)
        {
            if (OnShipTargeted != null)
            {
                OnShipTargeted(shipTransform);
            }
        }

        /// <summary>
        /// Only the Transform identifies the attacker, so a listener must match it against the
        /// attackers it holds.
        /// </summary>
        public static void DespawnConvoyAttacker(Transform transform)
        {
            if (OnDespawnConvoyAttacker != null)
            {
                OnDespawnConvoyAttacker(transform);
            }
        }


        public static void EnemyPersue(Transform enemyTransform)
        {
            if (OnEnemyPersue != null)
            {
                OnEnemyPersue(enemyTransform);
            }
        }

        public static void EnemyPersuePersistant(Transform enemyTransform)
        {
            if (OnEnemyPersuePersistant != null)
            {
                OnEnemyPersuePersistant(enemyTransform);
            }
        }

        public static void EnemyPassive(Transform enemyTransform)
        {
            if (OnEnemyPassive != null)
            {
                OnEnemyPassive(enemyTransform);
            }
        }

        /// <summary>
        /// With several subscribers every handler runs but only the value of the last one is
        /// returned. With none, it logs an error and returns false, so false can mean either that
        /// no enemy is pursuing or that nothing answered.
        /// </summary>
        public static bool RequestPersuingEnemy()
        {
            if(OnRequestPersuingEnemy != null)
            {
                return OnRequestPersuingEnemy();
            }
            else
            {
                Debug.LogError("No listeners for OnRequestPersuingEnemy found, returning false");
                return false;
            }
        }

        /// <summary>
        /// Hands over the quest object itself, so listeners read the current state of the caller's
        /// SettlementConvoyQuest.
        /// </summary>
        public static void SpawnConvoyAttackers(SettlementConvoyQuest convoyQuest)
        {
            if (OnSpawnConvoyAttackers != null)
            {
                OnSpawnConvoyAttackers(convoyQuest);
            }
        }

        public static void AbandonConvoyQuest()
        {
            if (OnAbandonConvoyQuest != null)
            {
                OnAbandonConvoyQuest();
            }
        }

        public static void DespawnPersuingEnemy()
        {
            if (OnDespawnPersuingEnemy != null)
            {
                OnDespawnPersuingEnemy();
            }
        }
        #endregion

        #region ShipTargetControl
        public static void ShipTargetReleased()
        {
            if (OnShipTargetReleased != null)
            {
                OnShipTargetReleased();
            }
        }

        public static void ShowShipInfo()
        {
            if (OnShowShipInfo != null)
            {
                OnShowShipInfo();
            }
        }

        public static void HideShipInfo()
        {
            if (OnHideShipInfo != null)
            {
                OnHideShipInfo();
            }
        }
        #endregion ShipTargetControl


        #region ShipManager
        /// <summary>
        /// Registration is one-way here; no matching unregister event is declared for ships, unlike
        /// allies, which have DespawnAlly.
        /// </summary>
        public static void RegisterShip(Transform shipTransform)
        {
            if (OnRegisterShip != null)
            {
                OnRegisterShip(shipTransform);
            }
        }
        #endregion ShipManager

        #region AlliesManager
        public static void RegisterAlly(Transform allyTransform)
        {
            if (OnRegisterAlly != null)
            {
                OnRegisterAlly(allyTransform);
            }
        }
        public static void DespawnAlly(Transform allyTransform)
        {
            if (OnDespawnAlly != null)
            {
                OnDespawnAlly(allyTransform);
            }
        }
        #endregion

        #region MissionMapConfig
        /// <summary>
        /// Returns null without logging, unlike most other request methods. MissionMapIcons reads
        /// this once in its Start and uses the result every frame, so the player's provider must
        /// subscribe before that Start runs.
        /// </summary>
        public static Transform RequestPlayer()
        {
            if (OnRequestPlayer != null)
            {
                return OnRequestPlayer();
            }
            else
            {
                return null;
            }
        }
        #endregion MissionMapConfig

        #region MissionMapIcons

        /// <summary>
        /// Each call makes MissionMapIcons build and keep a new icon; nothing checks for an
        /// existing icon on the same Transform, so a second call for it gives a second icon.
        /// </summary>
        public static void RegisterMapIcon(Transform iconLocation, Location location, Vector2 offset)
        {
            if (OnRegisterMapIcon != null)
            {
                OnRegisterMapIcon(iconLocation, location, offset);
            }
        }

        /// <summary>
        /// Logs an error and returns null when nothing is subscribed, so callers must check the
        /// result before use.
        /// </summary>
        public static Transform RequestSettlementLocation(LocationID locationID)
        {
            if (OnRequestSettlementLocation != null)
            {
                return OnRequestSettlementLocation(locationID);
            }
            else
            {
                Debug.LogError("No listeners found for OnRequestSettlementLocation, returning null");
                return null;
            }
        }

        /// <summary>
        /// MissionMapIcons removes the first icon whose Target is this Transform; if none matches,
        /// nothing happens.
        /// </summary>
        public static void RemoveMapIcon(Transform iconLocation)
        {
            if (OnRemoveMapIcon != null)
            {
                OnRemoveMapIcon(iconLocation);
            }
        }
        #endregion MissionMapIcons

        #region MissionMapMenu

        /// <summary>
        /// Falls back to CameraTarget.Player, logging an error, so callers always get a usable
        /// value even with no menu listening.
        /// </summary>
        public static CameraTarget RequestCameraTargetType()
        {
            if (OnRequestCameraTargetType != null)
            {
                return OnRequestCameraTargetType();
            }
            else
            {
                Debug.LogError("No listeners found for OnRequestCameraTargetType, defaulting to player camera target");
                return CameraTarget.Player;
            }
        }

        public static void PlayerClicked()
        {
            if (OnPlayerClicked != null)
            {
                OnPlayerClicked();
            }
        }

        public static void PortClicked()
        {
            if (OnPortClicked != null)
            {
                OnPortClicked();
            }
        }

        public static void MapPaused(bool paused)
        {
            if (OnMapPaused != null)
            {
                OnMapPaused(paused);
            }
        }

        /// <summary>
        /// groupIndex is forwarded without any range check; its meaning is set by the listener.
        /// </summary>
        public static void EnterSettlementMissionLocation(int groupIndex)
        {
            if(OnEnterSettlementMissionLocation != null)
            {
                OnEnterSettlementMissionLocation(groupIndex);
            }
        }

        /// <summary>
        /// Sends the location id and its shop data together so a listener can open the settlement
        /// with both in one call.
        /// </summary>
        public static void EnterSettlement(LocationID locationID, ShopData shopData)
        {
            if (OnEnterSettlement != null)
            {
                OnEnterSettlement(locationID, shopData);
            }
        }

        public static void EnterHub()
        {
            if (OnEnterHub != null)
            {
                OnEnterHub();
            }
        }


        public static void ShowMainQuest()
        {
            if (OnShowMainQuest != null)
            {
                OnShowMainQuest();
            }
        }

        public static void ShowStoryQuest()
        {
            if (OnShowStoryQuest != null)
            {
                OnShowStoryQuest();
            }
        }

        /// <summary>
        /// Reports a change that has happened; SetCameraTarget above requests one, and the two
        /// events are independent.
        /// </summary>
        public static void CameraTargetChanged(CameraTarget cameraTarget)
        {
            if (OnCameraTargetChanged != null)
            {
                OnCameraTargetChanged(cameraTarget);
            }
        }

        public static void OpenMenu()
        {
            if (OnOpenMenu != null)
            {
                OnOpenMenu();
            }
        }

        public static void CloseMenu()
        {
            if (OnCloseMenu != null)
            {
                OnCloseMenu();
            }
        }
        #endregion

        #region ShipPoolManager

        /// <summary>
        /// shipType acts as the pool key; a later RequestFromShipPool must pass the same string to
        /// get this kind of ship back.
        /// </summary>
        public static void SendToShipPool(Transform transform, string shipType)
        {
            if (OnSendToShipPool != null)
            {
                OnSendToShipPool(transform, shipType);
            }
        }

        /// <summary>
        /// Returns null when no pool is listening, so a caller has to handle null instead of
        /// assuming a pooled ship exists.
        /// </summary>
        public static Transform RequestFromShipPool(string shipType)
        {
            if(OnRequestFromShipPool != null)
            {
                return OnRequestFromShipPool(shipType);
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region MissionMapCameraControl

        /// <summary>
        /// The zoom value passes through unchanged; MissionMapIcons turns it into scaledZoom = 1 −
        /// 0.5 × zoom, so a zoom of 1 halves icon offsets.
        /// </summary>
        public static void CameraZoom(float zoom)
        {
            if (OnCameraZoom != null)
            {
                OnCameraZoom(zoom);
            }
        }
		public static void NewMainQuestAvailible(bool questAvailible)
        {
            if (OnNewMainQuestAvailible != null)
            {
                OnNewMainQuestAvailible(questAvailible);
            }
        }
        #endregion

        #region PlayerInventory
        /// <summary>
        /// Logs an error and returns null with no listener; this method and the warehouse request
        /// share the Inventory type, so the caller chooses the source by which method it calls.
        /// </summary>
        public static Inventory RequestShipInventory()
        {
            if(OnRequestShipInventory != null)
            {
                return OnRequestShipInventory();
            }
            else
            {
                Debug.LogError("No listeners found for OnRequestShipInventory, returning null");
                return null;
            }
        }

        public static Inventory RequestWarehouseInventory()
        {
            if(OnRequestWarehouseInventory != null)
            {
                return OnRequestWarehouseInventory();
            }
            else
            {
                Debug.LogError("No listeners found for OnRequestWarehouseInventory, returning null");
                return null;
            }
        }
        #endregion
        #region Tutorial
        public static void TutorialDisableAbandonQuest()
        {
            if(OnTutorialDisableAbandonQuest != null)
            {
                OnTutorialDisableAbandonQuest();
            }
        }

        public static void TutorialDisableShipInfo()
        {
            if(OnTutorialDisableShipInfo != null)
            {
                OnTutorialDisableShipInfo();
            }
        }


        /// <summary>
        /// With no listener the result is null, not an empty array, so callers must check for null
        /// before iterating.
        /// </summary>
        public static Quest[] RequestSettlementQuests(LocationID settlementID)
        {
            if(OnRequestSettlementQuests != null)
            {
                return OnRequestSettlementQuests(settlementID);
            }
            else
            {
                Debug.LogError("No listeners found for OnRequestSettlementQuests, returning null");
                return null;
            }
        }

        /// <summary>
        /// Only the numeric quest id is sent; looking up and accepting the quest is left to the
        /// listener.
        /// </summary>
        public static void AcceptQuest(int questID)
        {
            if (OnAcceptQuest != null)
            {
                OnAcceptQuest(questID);
            }
        }
        #endregion

        public static void EnterTreasureLocation()
        {
            if(OnEnterTreasureLocation != null)
            {
                OnEnterTreasureLocation();
            }
        }

        public static void CombatTutorialShip()
        {
            if(OnCombatTutorialShip != null)
            {
                OnCombatTutorialShip();
            }
        }

        /// <summary>
        /// The TreasureHuntType value is forwarded as given, with no filtering here.
        /// </summary>
        public static void ChristmasTreasureFound(TreasureHuntType type)
        {
            if (OnChristmasTreasureFound != null)
            {
                OnChristmasTreasureFound(type);
            }
        }

        /// <summary>
        /// The event keyword lets outside code only add or remove handlers, while invoking stays
        /// inside this class. Because the fields are static, each subscriber must remove itself, or
        /// the event keeps a reference to it and keeps calling it.
        /// </summary>
        public static event EventManager.GenericDelegate<Transform> OnStartCombat;
        public static event EventManager.GenericDelegate<EnemyShipData> OnStartCombatData;
        public static event EventManager.Event OnSetPersuitCombat;
        public static event EventManager.Event OnSetPersistantCombat;
        public static event EventManager.Event OnEscapePersuitCombat;

        public static event EventManager.Event OnShowMainQuest;
        public static event EventManager.Event OnShowStoryQuest;
        public static event EventManager.GenericDoubleDelegate<float, IconType> OnUpdateCombatTimer;

        public static event EventManager.GenericDelegate<Vector3> OnMapTouch;
        public static event EventManager.GenericDelegate<Vector3> OnMapRelease;
        public static event EventManager.GenericDoubleDelegate<Vector3, Vector3> OnMapDrag;
        public static event EventManager.GenericDoubleDelegate<Vector3, Vector3> OnCameraDrag;
        public static event EventManager.GenericDoubleDelegate<Touch, Touch> OnMapPinch;

        /// <summary>
        /// Typed as System.Action&lt;Transform, Action&gt; rather than an EventManager delegate, so
        /// the completion callback is a plain parameterless Action.
        /// </summary>
        public static event Action<Transform, Action> OnCameraMoveToTarget;
        public static event EventManager.GenericDelegate<CameraTarget> OnSetCameraTarget;

        public static event EventManager.GenericDelegate<Transform> OnShipBecameInactive;
        public static event EventManager.GenericDelegate<Transform> OnShipBecameActive;
        public static event EventManager.GenericDelegate<Transform> OnShipPathComplete;

        public static event EventManager.GenericDelegate<Transform> OnShipTargeted;
        public static event EventManager.GenericDelegate<Transform> OnEnemyPersue;
        public static event EventManager.GenericDelegate<Transform> OnEnemyPersuePersistant;
        public static event EventManager.GenericDelegate<Transform> OnEnemyPassive;
        /// <summary>
        /// Events with a return type give back only the last subscriber's value when more than one
        /// is attached.
        /// </summary>
        public static event EventManager.GenericReturn<bool> OnRequestPersuingEnemy;
        public static event EventManager.GenericDelegate<Transform> OnDespawnConvoyAttacker;
        public static event EventManager.GenericDelegate<SettlementConvoyQuest> OnSpawnConvoyAttackers;
        public static event EventManager.Event OnAbandonConvoyQuest;
        public static event EventManager.Event OnDespawnPersuingEnemy;

        public static event EventManager.Event OnShipTargetReleased;
        public static event EventManager.Event OnShowShipInfo;
        public static event EventManager.Event OnHideShipInfo;

        public static event EventManager.GenericDelegate<Transform> OnRegisterShip;

        public static event EventManager.GenericDelegate<Transform> OnRegisterAlly;
        public static event EventManager.GenericDelegate<Transform> OnDespawnAlly;

        public static event EventManager.GenericReturn<Transform> OnRequestPlayer;
        public static event EventManager.GenericTripleDelegate<Transform, Location, Vector2> OnRegisterMapIcon;
        public static event EventManager.ReturnDelegate<Transform, LocationID> OnRequestSettlementLocation;
        public static event EventManager.GenericDelegate<Transform> OnRemoveMapIcon;
        public static event EventManager.GenericReturn<CameraTarget> OnRequestCameraTargetType;
        public static event EventManager.Event OnPlayerClicked;
        public static event EventManager.Event OnPortClicked;
        public static event EventManager.GenericDelegate<bool> OnMapPaused;


        public static event EventManager.GenericDelegate<int> OnEnterSettlementMissionLocation;
        public static event EventManager.GenericDoubleDelegate<LocationID, ShopData> OnEnterSettlement;
        public static event EventManager.Event OnEnterHub;
        public static event EventManager.GenericDelegate<CameraTarget> OnCameraTargetChanged;

        public static event EventManager.Event OnOpenMenu;
        public static event EventManager.Event OnCloseMenu;

        public static event EventManager.GenericDoubleDelegate<Transform, string> OnSendToShipPool;
        public static event EventManager.ReturnDelegate<Transform, string> OnRequestFromShipPool;

        public static event EventManager.GenericDelegate<float> OnCameraZoom;
		public static event EventManager.GenericDelegate<bool> OnNewMainQuestAvailible;

        public static event EventManager.GenericReturn<Inventory> OnRequestShipInventory;
        public static event EventManager.GenericReturn<Inventory> OnRequestWarehouseInventory;

        public static event EventManager.Event OnTutorialDisableAbandonQuest;
        public static event EventManager.Event OnTutorialDisableShipInfo;
        public static event EventManager.ReturnDelegate<Quest[], LocationID> OnRequestSettlementQuests;
        public static event EventManager.GenericDelegate<int> OnAcceptQuest;

        public static event EventManager.Event OnEnterTreasureLocation;

        public static event EventManager.Event OnCombatTutorialShip;

        public static event EventManager.Event OnMazeFinished;
        public static event EventManager.GenericDelegate<Transform> OnUpdateMazePoints;
        /// <summary>
        /// The handler receives the caller's callback instead of returning Transform, matching
        /// RequestMazePoints above.
        /// </summary>
        public static event EventManager.GenericDelegate<Action<Transform>> OnRequestMazePoint;

        public static event EventManager.GenericDelegate<TreasureHuntType> OnChristmasTreasureFound;
    }
}
