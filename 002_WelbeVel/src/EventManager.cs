/*
 * Acts as a static publish-subscribe hub. Each event is a static delegate that other classes join
 * with += and leave with -=, and the paired static method is the only way outside code can raise
 * it, because C# lets only the declaring class invoke an event. Every raising method checks for
 * null first, so a call with no listeners does nothing, and query methods then return a fixed
 * fallback. Some queries return a value directly, and with several subscribers the last one's
 * result wins. Others hand over a callback that a listener is expected to call. The events are
 * static, so a listener stays subscribed, and its target stays referenced, until it removes
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;

/// <summary>
/// Stores all the static events used in the game.
/// Links all the listeners to event callers without them needing to know about the existence of each other.
/// </summary>
public partial class EventManager
{
    /// <summary>
    /// Parameterless signature used by every notify-only event below; listeners learn only that the
    /// event happened, with no data.
    /// </summary>
    public delegate void Event();
    /// <summary>
    /// Single-argument notification, used with float, int, Transform, enum types and callback
    /// payloads throughout the class.
    /// </summary>
    public delegate void GenericDelegate<T>(T item);
    /// <summary>
    /// Two-argument variant; order matters to listeners, e.g. OnPickup passes the pickup type first
    /// and the float value second.
    /// </summary>
    public delegate void GenericDoubleDelegate<T, Y>(T item1, Y item2);
    public delegate void GenericTripleDelegate<T, Y, Z>(T item1, Y item2, Z item3);
    /// <summary>
    /// Query signature with no input: the raising method returns whatever the subscriber returns,
    /// as RequestPlayer does with a Transform.
    /// </summary>
    public delegate T GenericReturn<T>();
    /// <summary>
    /// Input and output share one type T, as with RequestSpawnProjectile, which hands in a
    /// Transform and gets a Transform back.
    /// </summary>
    public delegate T ReturnDelegate<T>(T item);
    /// <summary>
    /// Note the type order: T is the return type and Y the argument, so ReturnDelegate&lt;int,
    /// ProjectileType&gt; takes a ProjectileType and returns an int, which is how RequestAmmoAmount
    /// is typed.
    /// </summary>
    public delegate T ReturnDelegate<T, Y>(Y item);

    #region Player Input Events

    /// <summary>
    /// Each entry pairs a static event with a raising method of similar name; input code calls
    /// UpdateSteeringInputChanged and every listener receives the same float unchanged.
    /// </summary>
    public static event GenericDelegate<float> OnSteeringInputChanged;
    public static void UpdateSteeringInputChanged(float input)
    {
        // Without this null check, invoking an event with no subscribers would throw a
        // NullReferenceException. Subscribers run in the order they were added, and an exception
        // in one stops those after it.
        if (OnSteeringInputChanged != null)
            OnSteeringInputChanged(input);
    }

    public static event GenericDelegate<float> OnThrottleInputChanged;
    public static void UpdateThrottleInputChanged(float input)
    {
        if (OnThrottleInputChanged != null)
            OnThrottleInputChanged(input);
    }

    public static event GenericDelegate<float> OnBrakeInputChanged;
    public static void UpdateBrakeInputChanged(float input)
    {
        if (OnBrakeInputChanged != null)
            OnBrakeInputChanged(input);
    }

    public static event Event OnFireInput;
    public static void FireInput()
    {
        if (OnFireInput != null)
            OnFireInput();
    }

    public static event Event OnSteeringWheelReleased;
    public static void SteeringWheelReleased()
    {
        if (OnSteeringWheelReleased != null)
            OnSteeringWheelReleased();
    }

    public static event GenericDelegate<Vector3> OnTouchPanelInput;
    public static void TouchPanelInput(Vector3 input)
    {
        if (OnTouchPanelInput != null)
            OnTouchPanelInput(input);
    }

    /// <summary>
    /// Both positions are forwarded in the order the caller gives them, so listeners depend on that
    /// order to tell them apart.
    /// </summary>
    public static event GenericDoubleDelegate<Vector3, Vector3> OnDragInputBattleMap;
    public static void DragInputBattleMap(Vector3 pos, Vector3 pos2)
    {
        if (OnDragInputBattleMap != null)
            OnDragInputBattleMap(pos, pos2);
    }

    /// <summary>
    /// The Set events and the Changed events for each axis have separate subscriber lists, so
    /// raising SetXAcceleration does not notify OnXAccelerationChanged listeners, and the reverse.
    /// </summary>
    public static event GenericDelegate<float> OnXAccelerationSet;
    public static void SetXAcceleration(float input)
    {
        if (OnXAccelerationSet != null)
            OnXAccelerationSet(input);
    }

    public static event GenericDelegate<float> OnYAccelerationSet;
    public static void SetYAcceleration(float input)
    {
        if (OnYAccelerationSet != null)
            OnYAccelerationSet(input);
    }

    public static event GenericDelegate<float> OnXAccelerationChanged;
    public static void UpdateXAcceleration(float input)
    {
        if (OnXAccelerationChanged != null)
            OnXAccelerationChanged(input);
    }

    public static event GenericDelegate<float> OnYAccelerationChanged;
    public static void UpdateYAcceleration(float input)
    {
        if (OnYAccelerationChanged != null)
            OnYAccelerationChanged(input);
    }

    public static event GenericDelegate<float> OnZoomChanged;
    public static void ZoomChanged(float input)
    {
        if (OnZoomChanged != null)
            OnZoomChanged(input);
    }

    /// <summary>
    /// As with acceleration, SetZoom and ZoomChanged raise different events; a listener on
    /// OnZoomChanged does not hear SetZoom calls.
    /// </summary>
    public static event GenericDelegate<float> OnSetZoom;
    public static void SetZoom(float zoom)
    {
        if (OnSetZoom != null)
            OnSetZoom(zoom);
    }

    /// <summary>
    /// One event serves both directions; listeners read the bool to tell which one is requested.
    /// </summary>
    public static event GenericDelegate<bool> OnFreezeGame;
    public static void FreezeGame(bool state)
    {
        if (OnFreezeGame != null)
            OnFreezeGame(state);
    }

    #endregion

    #region Spawning Handling

    /// <summary>
    /// RegisterPlayer pushes the player Transform to listeners, and RequestPlayer pulls one back
    /// through a separate event; nothing here links what is registered to what is returned.
    /// </summary>
    public static event GenericDelegate<Transform> OnRegisterPlayer;
    public static void RegisterPlayer(Transform tr)
    {
        if (OnRegisterPlayer != null)
            OnRegisterPlayer(tr);
    }

    /// <summary>
    /// With several subscribers, all of them run, but only the last one's Transform reaches the
    /// caller.
    /// </summary>
    public static event GenericReturn<Transform> OnRequestPlayer;
    public static Transform RequestPlayer()
    {
        if (OnRequestPlayer != null)
            return OnRequestPlayer();

        // Returned whenever no subscriber is attached, so callers must handle a null player.
        return null;
    }

    public static event GenericDelegate<Transform> OnRegisterEnemy;
    public static void RegisterEnemy(Transform tr)
    {
        if (OnRegisterEnemy != null)
            OnRegisterEnemy(tr);
    }

    public static event GenericDelegate<Transform> OnUnregisterEnemy;
    public static void UnregisterEnemy(Transform tr)
    {
        if (OnUnregisterEnemy != null)
            OnUnregisterEnemy(tr);
    }

    public static event GenericDelegate<Transform> OnRegisterTargetEnemy;
    public static void RegisterTargetEnemy(Transform tr)
    {
        if (OnRegisterTargetEnemy != null)
            OnRegisterTargetEnemy(tr);
    }

    public static event GenericDelegate<Transform> OnRegisterAlly;
    public static void RegisterAlly(Transform tr)
    {
        if (OnRegisterAlly != null)
            OnRegisterAlly(tr);
    }

    public static event GenericDelegate<Transform> OnRegisterCompanion;
    public static void RegisterCompanion(Transform tr)
    {
        if (OnRegisterCompanion != null)
            OnRegisterCompanion(tr);
    }

    public static event Event OnSaveAllyHealth;
    public static void SaveAllyHealth()
    {
        if (OnSaveAllyHealth != null)
            OnSaveAllyHealth();
    }

    public static event GenericDelegate<Transform> OnRegisterDestination;
    public static void RegisterDestination(Transform tr)
    {
        if (OnRegisterDestination != null)
            OnRegisterDestination(tr);
    }

    public static event GenericDelegate<Transform> OnUnregisterDestination;
    public static void UnregisterDestination(Transform tr)
    {
        if (OnUnregisterDestination != null)
            OnUnregisterDestination(tr);
    }

    /// <summary>
    /// The ship Transform and its float size are forwarded untouched, in that order.
    /// </summary>
    public static event GenericDoubleDelegate<Transform, float> OnRegisterShipSize;
    public static void RegisterShipSize(Transform tr, float size)
    {
        if (OnRegisterShipSize != null)
            OnRegisterShipSize(tr, size);
    }

    /// <summary>
    /// Callback-style request: the caller passes an Action&lt;Vector2&gt; and a listener is
    /// expected to call it with the position. With no listener the callback never runs. With
    /// several listeners each may call it, so callers should not assume exactly one reply.
    /// </summary>
    public static event GenericDelegate<System.Action<Vector2>> OnRequestTargettingLocation;
    public static void RequestTargettingPosition(System.Action<Vector2> callback)
    {
        if (OnRequestTargettingLocation != null)
            OnRequestTargettingLocation(callback);
    }

    public static event GenericDelegate<Transform> OnTargetChanged;
    public static void TargetChanged(Transform target)
    {
        if (OnTargetChanged != null)
            OnTargetChanged(target);
    }

    /// <summary>
    /// Same callback pattern as RequestTargettingPosition but with a Transform; the reply may come
    /// during this call or later, depending on the listener.
    /// </summary>
    public static event GenericDelegate<System.Action<Transform>> OnRequestBestVisibleTarget;
    public static void RequestBestVisibleTarget(System.Action<Transform> callback)
    {
        if (OnRequestBestVisibleTarget != null)
            OnRequestBestVisibleTarget(callback);
    }

    /// <summary>
    /// Works like RequestBestVisibleTarget, but the two have separate subscriber lists, so a
    /// listener answers only the one it joined.
    /// </summary>
    public static event GenericDelegate<System.Action<Transform>> OnRequestTarget;
    public static void RequestTarget(System.Action<Transform> callback)
    {
        if (OnRequestTarget != null)
            OnRequestTarget(callback);
    }
    #endregion

    #region Ship Controller Events

    public static event GenericDelegate<float> OnGunsFired;
    public static void GunsFired(float intensity)
    {
        if (OnGunsFired != null)
            OnGunsFired(intensity);
    }

    public static event GenericDelegate<float> OnShipRammed;
    public static void ShipRammed(float intensity)
    {
        if (OnShipRammed != null)
            OnShipRammed(intensity);
    }

    public static event GenericDelegate<float> OnCameraYawChanged;
    public static void CameraYawChanged(float yaw)
    {
        if (OnCameraYawChanged != null)
            OnCameraYawChanged(yaw);
    }

    public static event GenericDelegate<float> OnSetCameraYaw;
    public static void SetCameraYaw(float yaw)
    {
        if (OnSetCameraYaw != null)
            OnSetCameraYaw(yaw);
    }

    #endregion

    #region Projectile Spawning and Despawning

    /// <summary>
    /// Synchronous spawn request: the caller passes a projectile Transform and receives the
    /// Transform returned by the last subscriber, which may or may not be the object passed in.
    /// </summary>
    public static event ReturnDelegate<Transform> OnRequestSpawnProjectile;
    public static Transform RequestSpawnProjectile(Transform projectile)
    {
        if (OnRequestSpawnProjectile != null)
            return OnRequestSpawnProjectile(projectile);

        // Callers get null, not an exception, when no spawner is listening, and must check before
        // using the result.
        return null;
    }

    public static event GenericDelegate<Transform> OnDespawnProjectile;
    public static void DespawnProjectile(Transform projectile)
    {
        if (OnDespawnProjectile != null)
            OnDespawnProjectile(projectile);
    }

    #endregion

    #region Shooting Handling

    public static event GenericDelegate<ProjectileType> OnAmmoTypeChanged;
    public static void AmmoTypeChanged(ProjectileType type)
    {
        if (OnAmmoTypeChanged != null)
            OnAmmoTypeChanged(type);
    }

    /// <summary>
    /// Carries a bool state together with the Health of the enemy; the bool is forwarded as is, and
    /// listeners decide how true and false differ.
    /// </summary>
    public static event GenericDoubleDelegate<bool, Health> OnBoardingTriggered;
    public static void BoardingTriggered(bool state, Health enemy)
    {
        if (OnBoardingTriggered != null)
            OnBoardingTriggered(state, enemy);
    }

    public static event GenericDelegate<bool> OnBoardingComplete;
    public static void BoardingComplete(bool state)
    {
        if (OnBoardingComplete != null)
            OnBoardingComplete(state);
    }

    /// <summary>
    /// BoardingComplete pushes a bool, while this query pulls one through a separate event; nothing
    /// here stores the pushed value, so the answer depends entirely on the subscriber.
    /// </summary>
    public static event GenericReturn<bool> OnIsBoardingComplete;
    public static bool IsBoardingComplete()
    {
        // Falls back to false when no one answers, so callers cannot tell "not complete" from
        // "nobody listening".
        if (OnIsBoardingComplete != null)
            return OnIsBoardingComplete();
        else
            return false;
    }

    public static event Event OnBoardingIsOver;
    public static void BoardingIsOver()
    {
        if (OnBoardingIsOver != null)
            OnBoardingIsOver();
    }

    public static event GenericDoubleDelegate<Transform, float> OnShipInFiringRange;
    public static void ShipInFiringRange(Transform tr, float size)
    {
        if (OnShipInFiringRange != null)
            OnShipInFiringRange(tr, size);
    }

    /// <summary>
    /// Unlike ShipInFiringRange, this carries no Transform, so its listeners cannot tell which ship
    /// it concerns.
    /// </summary>
    public static event Event OnNoShipInFiringRange;
    public static void NoShipInFiringRange()
    {
        if(OnNoShipInFiringRange != null)
            OnNoShipInFiringRange();
    }

    /// <summary>
    /// Close, medium and far each have their own event and subscriber list, so a listener that
    /// wants all three bands must subscribe three times.
    /// </summary>
    public static event Event OnTreasureCloseDistance;
    public static void TreasureCloseDistance()
    {
        if (OnTreasureCloseDistance != null)
            OnTreasureCloseDistance();
    }

    public static event Event OnTreasureMediumDistance;
    public static void TreasureMediumDistance()
    {
        if (OnTreasureMediumDistance != null)
            OnTreasureMediumDistance();
    }

    public static event Event OnTreasureFarDistance;
    public static void TreasureFarDistance()
    {
        if (OnTreasureFarDistance != null)
            OnTreasureFarDistance();
    }

    public static event Event OnStartTreasureMission;
    public static void StartTreasureMission()
    {
        if (OnStartTreasureMission != null)
            OnStartTreasureMission();
    }

    public static event Event OnFireSpecial;
    public static void FireSpecial()
    {
        if (OnFireSpecial != null)
            OnFireSpecial();
    }

    public static event GenericDelegate<Transform> OnEnemyRemoved;
    public static void EnemyRemoved(Transform enemy)
    {
        if (OnEnemyRemoved != null)
            OnEnemyRemoved(enemy);
    }

    public static event GenericDelegate<SpecialType> OnSpecialUsed;
    public static void SpecialUsed(SpecialType type)
    {
        if (OnSpecialUsed != null)
            OnSpecialUsed(type);
    }

    public static event GenericDelegate<ShipType> OnLegendaryDestroyed;
    public static void LegendaryDestroyed(ShipType type)
    {
        if (OnLegendaryDestroyed != null)
            OnLegendaryDestroyed(type);
    }

    #endregion

    #region Ship Stats

    /// <summary>
    /// Arrays are reference types, so every listener and the caller share one bool[] instance; a
    /// change made by one listener is seen by the caller and by listeners called after it.
    /// </summary>
    public static event GenericDelegate<bool[]> OnFireDirectionsSet;
    public static void FireDirectionsSet(bool[] directions)
    {
        if (OnFireDirectionsSet != null)
            OnFireDirectionsSet(directions);
    }

    public static event GenericDelegate<float> OnPlayerHealthChanged;
    public static void PlayerHealthChanged(float amount)
    {
        if (OnPlayerHealthChanged != null)
            OnPlayerHealthChanged(amount);
    }

    public static event GenericDelegate<float> OnPlayerSailIntegrityChanged;
    public static void PlayerSailIntegrityChanged(float amount)
    {
        if (OnPlayerSailIntegrityChanged != null)
            OnPlayerSailIntegrityChanged(amount);
    }

    /// <summary>
    /// Unlike the health and sail events, this carries no amount; listeners must read the new crew
    /// value from another source.
    /// </summary>
    public static event Event OnPlayerCrewChanged;
    public static void PlayerCrewChanged()
    {
        if (OnPlayerCrewChanged != null)
            OnPlayerCrewChanged();
    }

    public static event GenericDelegate<float> OnPlayerSpeedChanged;
    public static void PlayerSpeedChanged(float amount)
    {
        if (OnPlayerSpeedChanged != null)
            OnPlayerSpeedChanged(amount);
    }

    /// <summary>
    /// Argument order is (time, remaining); both are float, so swapped arguments at a call site
    /// still compile.
    /// </summary>
    public static event GenericDoubleDelegate<float, float> OnCooldownChanged;
    public static void CooldownChanged(float time, float remaining)
    {
        if (OnCooldownChanged != null)
            OnCooldownChanged(time, remaining);
    }

    /// <summary>
    /// The parameter named SailType is an int, not an enum, and it is passed through with the
    /// active flag unchanged.
    /// </summary>
    public static event GenericDoubleDelegate<int, bool> OnSailSpeed;
    public static void SailSpeed(int SailType, bool active)
    {
        if (OnSailSpeed != null)
            OnSailSpeed(SailType, active);
    }

    public static event Event OnPlayerDied;
    public static void PlayerDied()
    {
        if (OnPlayerDied != null)
            OnPlayerDied();
    }
    #endregion

    #region Picking Up Events

    public static event GenericDelegate<Vector3> OnDropPickup;
    public static void DropPickup(Vector3 position)
    {
        if (OnDropPickup != null)
            OnDropPickup(position);
    }

    public static event GenericDoubleDelegate<PickupType, float> OnPickup;
    public static void Pickup(PickupType type, float value)
    {
        if (OnPickup != null)
            OnPickup(type, value);
    }

    /// <summary>
    /// The callback takes a ProjectileType and an int, so a listener can call it more than once,
    /// e.g. once per ammo type, to report several amounts.
    /// </summary>
    public static event GenericDelegate<System.Action<ProjectileType, int>> OnRequestAmmoAmounts;
    public static void RequestAmmoAmounts(System.Action<ProjectileType, int> action)
    {
        if (OnRequestAmmoAmounts != null)
            OnRequestAmmoAmounts(action);
    }

    /// <summary>
    /// Typed with the return-first ReturnDelegate&lt;T, Y&gt;, so it takes a ProjectileType and
    /// returns that type's int amount from the last subscriber.
    /// </summary>
    public static event ReturnDelegate<int, ProjectileType> OnRequestAmmoAmount;
    public static int RequestAmmoAmount(ProjectileType type)
    {
        if (OnRequestAmmoAmount != null)
            return OnRequestAmmoAmount(type);

        // With no listener the result is 0, which callers cannot tell apart from a real count of
        // zero.
        return 0;
    }

    public static event GenericDoubleDelegate<ProjectileType, int> OnAmmoUsed;
    public static void AmmoUsed(ProjectileType type, int value)
    {
        if (OnAmmoUsed != null)
            OnAmmoUsed(type, value);
    }    

    // Lootable and treasure events

    public static event GenericDelegate<ProjectileType> OnUseSpecialWeapon;
    public static void UseSpecialWeapon(ProjectileType type)
    {
        if (OnUseSpecialWeapon != null)
            OnUseSpecialWeapon(type);
    }

    /// <summary>
    /// Enter and exit are separate events, so a listener that tracks whether the player is inside a
    /// loot area needs both.
    /// </summary>
    public static event Event OnPlayerLootEnter;
    public static void PlayerLootEnter() {
        if (OnPlayerLootEnter != null)
            OnPlayerLootEnter();
    }

    public static event Event OnPlayerLootExit;
    public static void PlayerLootExit()
    {
        if (OnPlayerLootExit != null)
            OnPlayerLootExit();
    }

    public static event Event OnShowLoot;
    public static void ShowLoot()
    {
        if (OnShowLoot != null)
            OnShowLoot();
    }

    public static event GenericReturn<List<InventoryItem>> OnRequestObtainedLoot;
    public static List<InventoryItem> RequestObtainedLoot()
    {
        if (OnRequestObtainedLoot != null)
            return OnRequestObtainedLoot();

        // Null means no listener answered, which is different from an empty list that a listener
        // returns.
        return null;
    }

    public static event Event OnPlayerTreasureEnter;
    public static void PlayerTreasureEnter()
    {
        if (OnPlayerTreasureEnter != null)
            OnPlayerTreasureEnter();
    }

    public static event Event OnPlayerTreasureExit;
    public static void PlayerTreasureExit()
    {
        if (OnPlayerTreasureExit != null)
            OnPlayerTreasureExit();
    }

    public static event Event OnShowTreasure;
    public static void ShowTreasure()
    {
        if (OnShowTreasure != null)
            OnShowTreasure();
    }

    /// <summary>
    /// Show and hide are separate events here, not one bool event like FreezeGame.
    /// </summary>
    public static event Event OnHideTreasure;
    public static void HideTreasure()
    {
        if (OnHideTreasure != null)
            OnHideTreasure();
    }

    #endregion

    #region Enemy Spawning and Killing

    /// <summary>
    /// Same pattern as RequestSpawnProjectile, but with a GameObject: the argument goes in and the
    /// last subscriber's returned GameObject comes back.
    /// </summary>
    public static event ReturnDelegate<GameObject> OnRequestEnemy;
    public static GameObject RequestEnemy(GameObject enemy)
    {
        if (OnRequestEnemy != null)
            return OnRequestEnemy(enemy);

        // Null when no subscriber is attached, so callers must check before using the enemy.
        return null;
    }

    public static event GenericDelegate<Transform> OnShipRecycle;
    public static void ShipRecycle(Transform ship)
    {
        if (OnShipRecycle != null)
            OnShipRecycle(ship);
    }

    public static event GenericDelegate<Transform> OnShipBecameVisible;
    public static void ShipBecameVisible(Transform enemy)
    {
        if (OnShipBecameVisible != null)
            OnShipBecameVisible(enemy);
    }

    public static event GenericDelegate<Transform> OnShipBecameInvisible;
    public static void ShipBecameInvisible(Transform enemy)
    {
        if (OnShipBecameInvisible != null)
            OnShipBecameInvisible(enemy);
    }    

    public static event GenericDelegate<Transform> OnEnemyHit;
    public static void EnemyHit(Transform enemy)
    {
        if (OnEnemyHit != null)
            OnEnemyHit(enemy);
    }

    /// <summary>
    /// PreKillPlayer, PlayerKilled and the earlier PlayerDied are three distinct events; raising
    /// one does not raise the others.
    /// </summary>
    public static event Event OnPreKillPlayer;
    public static void PreKillPlayer()
    {
        if (OnPreKillPlayer != null)
            OnPreKillPlayer();
    }

    public static event Event OnPlayerKilled;
    public static void PlayerKilled()
    {
        if (OnPlayerKilled != null)
            OnPlayerKilled();
    }

    /// <summary>
    /// Enemy, companion and ally kills use separate events, so a listener that counts every death
    /// must subscribe to all three.
    /// </summary>
    public static event GenericDelegate<Transform> OnEnemyKilled;
    public static void EnemyKilled(Transform tr)
    {
        if (OnEnemyKilled != null)
            OnEnemyKilled(tr);
    }

    public static event GenericDelegate<Transform> OnCompanionKilled;
    public static void CompanionKilled(Transform tr)
    {
        if (OnCompanionKilled != null)
            OnCompanionKilled(tr);
    }

    public static event GenericDelegate<Transform> OnAllyKilled;
    public static void AllyKilled(Transform tr)
    {
        if (OnAllyKilled != null)
            OnAllyKilled(tr);
    }

    /// <summary>
    /// The int index is forwarded unchanged to start, clear and fail listeners, so all three see
    /// the numbering the caller uses.
    /// </summary>
    public static event GenericDelegate<int> OnWaveStart;
    public static void WaveStart(int index)
    {
        if (OnWaveStart != null)
            OnWaveStart(index);
    }

    public static event GenericDelegate<int> OnWaveClear;
    public static void WaveClear(int index)
    {
        if (OnWaveClear != null)
            OnWaveClear(index);
    }

    public static event GenericDelegate<int> OnWaveFailed;
    public static void WaveFailed(int index)
    {
        if (OnWaveFailed != null)
            OnWaveFailed(index);
    }

    /// <summary>
    /// The animation-finished events carry no wave index, unlike WaveClear and WaveFailed.
    /// </summary>
    public static event Event OnWaveClearAnimationFinished;
    public static void WaveClearAnimationFinished()
    {
        if (OnWaveClearAnimationFinished != null)
            OnWaveClearAnimationFinished();
    }

    public static event Event OnWaveFailAnimationFinished;
    public static void WaveFailAnimationFinished()
    {
        if (OnWaveFailAnimationFinished != null)
            OnWaveFailAnimationFinished();
    }

    public static event Event OnEmergencyRepairShip;
    public static void EmergencyRepairShip()
    {
        if (OnEmergencyRepairShip != null)
            OnEmergencyRepairShip();
    }

    public static event Event OnRestartEndless;
    public static void RestartEndless()
    {
        if (OnRestartEndless != null)
            OnRestartEndless();
    }

    public static event Event OnOrderAttack;
    public static void OrderAttack()
    {
        if (OnOrderAttack != null)
            OnOrderAttack();
    }

    public static event Event OnOrderFollow;
    public static void OrderFollow()
    {
        if (OnOrderFollow != null)
            OnOrderFollow();
    }

    public static event Event OnOrderStay;
    public static void OrderStay()
    {
        if (OnOrderStay != null)
            OnOrderStay();
    }

    public static event Event OnOrderTakeCommand;
    public static void OrderTakeCommand()
    {
        if (OnOrderTakeCommand != null)
            OnOrderTakeCommand();
    }

    /// <summary>
    /// The caller's System.Action goes to listeners. If none is attached it never runs, so work the
    /// caller placed in it does not happen.
    /// </summary>
    public static event GenericDelegate<System.Action> OnShowVictoryAnimation;
    public static void ShowVictoryAnimation(System.Action cb)
    {
        // The static flag is cleared before the listener check, so it becomes false even when
        // nobody shows the animation; this method never sets it back.
        LostFocusHandler.PauseOnLostFocus = false;
		if(OnShowVictoryAnimation != null)
        	OnShowVictoryAnimation(cb);
    }

    public static event GenericDelegate<System.Action> OnShowDefeatAnimation;
    public static void ShowDefeatAnimation(System.Action cb)
    {
        // Same as the victory path: the flag is cleared whether or not a listener is attached,
        // then the callback is passed on.
        LostFocusHandler.PauseOnLostFocus = false;
		if(OnShowDefeatAnimation != null)
        	OnShowDefeatAnimation(cb);
    }
    #endregion

    #region Level Handling

    public static event Event OnMissionComplete;
    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
            OnMissionComplete();
    }

    /// <summary>
    /// PreMissionComplete and MissionComplete are separate events; callers that want both sets of
    /// listeners notified must raise each one.
    /// </summary>
    public static event Event OnPreMissionComplete;
    public static void PreMissionComplete()
    {
        if (OnPreMissionComplete != null)
            OnPreMissionComplete();
    }

    public static event Event OnMissionFail;
    public static void MissionFail()
    {
        if (OnMissionFail != null)
            OnMissionFail();
    }

    public static event GenericDelegate<SharedInt> OnSetDifficulty;
    /// <summary>
    /// Takes a plain int, but the event carries Behavior Designer's SharedInt, so listeners receive
    /// the wrapped value.
    /// </summary>
    public static void SetDifficulty(int value)
    {
        // The cast runs once before the event is invoked, so every listener gets the same
        // SharedInt instance; e.g. SetDifficulty(2) gives each of them a SharedInt holding 2.
        if (OnSetDifficulty != null)
            OnSetDifficulty((SharedInt)value);
    }

    public static event GenericReturn<float> OnRequestDifficulty;
    public static float RequestDifficulty()
    {
        if (OnRequestDifficulty != null)
            return OnRequestDifficulty();

        // Falls back to 1 when no subscriber answers, and a value multiplied by 1 stays unchanged.
        return 1;
    }    

    public static event Event OnLoadMenu;
    public static void LoadMenu()
    {
        if (OnLoadMenu != null)
            OnLoadMenu();
    }    

    public static event Event OnDifficultyCompleted;
    public static void DifficultyCompleted()
    {
        if (OnDifficultyCompleted != null)
            OnDifficultyCompleted();
    }

    public static event Event OnShowWinScreen;
    public static void ShowWinScreen()
    {
        if (OnShowWinScreen != null)
            OnShowWinScreen();
    }

    public static event Event OnShowFailScreen;
    public static void ShowFailScreen()
    {
        if (OnShowFailScreen != null)
            OnShowFailScreen();
    }

    public static event GenericDelegate<int> OnFactionChanged;
    public static void FactionChanged(int index)
    {
        if (OnFactionChanged != null)
            OnFactionChanged(index);
    }

    #endregion

    #region UI

    public static event GenericDelegate<RectTransform> OnPlayQuestCompleteEffect;
    public static void PlayQuestCompleteEffect(RectTransform questPosition)
    {
        if (OnPlayQuestCompleteEffect != null)
            OnPlayQuestCompleteEffect(questPosition);
    }

    /// <summary>
    /// A string and a bool are forwarded in that order; the parameter names carry no meaning, so
    /// listeners rely on position alone.
    /// </summary>
    public static event GenericDoubleDelegate<string, bool> OnKeyDrag;
    public static void KeyDrag(string _string, bool _bool)
    {
        if (OnKeyDrag != null)
            OnKeyDrag(_string, _bool);
    }

    public static event Event OnKeyPoolRefresh;
    public static void KeyPoolRefresh()
    {
        if (OnKeyPoolRefresh != null)
            OnKeyPoolRefresh();
    }

    public static event Event OnShowAllyCommandScreen;
    public static void ShowAllyCommandScreen() {
        if (OnShowAllyCommandScreen != null)
            OnShowAllyCommandScreen();
    }

    public static event Event OnHideAllyCommandScreen;
    public static void HideAllyCommandScreen() {
        if (OnHideAllyCommandScreen != null)
            OnHideAllyCommandScreen();
    }

    public static event Event OnTurnOffSpecialOffers;
    public static void TurnOffSpecialOffers()
    {
        if (OnTurnOffSpecialOffers != null)
            OnTurnOffSpecialOffers();
    }

    public static event Event OnTravelingMerchantPurchase;
    public static void TravelingMerchantPurchase()
    {
        if (OnTravelingMerchantPurchase != null)
            OnTravelingMerchantPurchase();
    }

    /// <summary>
    /// Despite the "Is" prefix this returns nothing: the callback runs only if a listener chooses
    /// to call it, so no call means no answer.
    /// </summary>
    public static event GenericDelegate<System.Action> OnIsAnyTutorialActive;
    public static void IsAnyTutorialActive(System.Action callback)
    {
        if (OnIsAnyTutorialActive != null)
            OnIsAnyTutorialActive(callback);
    }

    public static event Event OnTutorialBecameActive;
    public static void TutorialBecameActive()
    {
        if (OnTutorialBecameActive != null)
            OnTutorialBecameActive();
    }

    public static event GenericDelegate<Transform> OnRegisterCameraPoint;
    public static void RegisterCameraPoint(Transform tr)
    {
        if (OnRegisterCameraPoint != null)
            OnRegisterCameraPoint(tr);
    }

    public static event GenericDelegate<System.Action<int>> OnRequestRotateControlSetup;
    /// <summary>
    /// The method name differs from the event name: GetCameraControl raises
    /// OnRequestRotateControlSetup, and SetCameraControl raises OnRotateControlSetupChanged.
    /// </summary>
    public static void GetCameraControl(System.Action<int> callback)
    {
        if (OnRequestRotateControlSetup != null)
            OnRequestRotateControlSetup(callback);
    }

    public static event GenericDelegate<int> OnRotateControlSetupChanged;
    public static void SetCameraControl(int controls)
    {
        if (OnRotateControlSetupChanged != null)
            OnRotateControlSetupChanged(controls);
    }

    #endregion

    #region Saving and saving
    public static event Event OnLanguageChanged;
    public static void LanguageChanged()
    {
        if (OnLanguageChanged != null)
            OnLanguageChanged();
    }

    public static event Event OnLoadScene;
    public static void LoadScene()
    {
        if (OnLoadScene != null)
            OnLoadScene();
    }

    public static event Event OnApplicationQuit;
    /// <summary>
    /// The event is raised only when ApplicationQuit is called; this class derives from no Unity
    /// type, so Unity never calls it by itself.
    /// </summary>
    public static void ApplicationQuit()
    {
        if (OnApplicationQuit != null)
            OnApplicationQuit();
    }

    public static event Event OnApplicationPaused;
    /// <summary>
    /// No bool is passed, so this event tells listeners about a pause but not about a resume.
    /// </summary>
    public static void ApplicationPause()
    {

        if (OnApplicationPaused != null)
            OnApplicationPaused();
    }

    public static event Event OnApplicationLostFocus;
    public static void ApplicationLostFocus()
    {
        if (OnApplicationLostFocus != null)
            OnApplicationLostFocus();
    }

    public static event Event OnSaveIAPPurchase;
    public static void SaveIAPPurchase()
    {
        if (OnSaveIAPPurchase != null)
            OnSaveIAPPurchase();
    }

    public static event Event OnMissionWon;
    /// <summary>
    /// MissionWon and MissionLost are separate from MissionComplete and MissionFail, so listeners
    /// on one pair do not hear the other.
    /// </summary>
    public static void MissionWon()
    {
        if (OnMissionWon != null)
            OnMissionWon();
    }

    public static event Event OnMissionLost;
    public static void MissionLost()
    {
        if (OnMissionLost != null)
            OnMissionLost();
    }

    public static event Event OnSessionStart;
    public static void SessionStart()
    {
        if (OnSessionStart != null)
            OnSessionStart();
    }
    #endregion

    /// <summary>
    /// Sits outside any region, but follows the same pattern: a no-argument event with a raiser
    /// that checks for null.
    /// </summary>
    public static event Event OnReturnToHub;
    public static void ReturnToHub()
    {
        if(OnReturnToHub != null)
            OnReturnToHub();
    }

    public static event GenericDelegate<int> OnMovementSetupChanged;
    /// <summary>
    /// Movement controls use an int just like SetCameraControl, but on a separate event, so
    /// camera-control listeners do not hear movement changes.
    /// </summary>
    public static void SetMovementControl(int controls)
    {
        if (OnMovementSetupChanged != null)
            OnMovementSetupChanged(controls);
    }

}
