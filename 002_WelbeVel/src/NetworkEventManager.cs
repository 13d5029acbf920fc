using System;
using System.Collections.Generic;
using DaldeRio.Networking;
using UnityEngine;

/// <summary>
/// Battle events of a multiplayer match: input, firing, damage, players spawning and dying,
/// pickups and scores. Ships, HUD and menus raise and subscribe to them; requests that need the
/// battle server go to it through NetworkGameHandler.
/// </summary>
public static class NetworkEventManager
{
    /// <summary>
    /// Handlers kept per player id, one each: subscribing again for an id replaces the handler.
    /// </summary>
    public class PlayerEvent<T1, T2>
    {
        private readonly Dictionary<string, Action<T1, T2>> handlers = new Dictionary<string, Action<T1, T2>>();

        public void Subscribe(string playerID, Action<T1, T2> handler)
        {
            handlers[playerID ?? string.Empty] = handler;
        }

        public void Unsubscribe(string playerID)
        {
            handlers.Remove(playerID ?? string.Empty);
        }
    }

    /// <summary>
    /// Damage the local client saw a player take before the server confirmed it: amount and
    /// timestamp, keyed by the player's id.
    /// </summary>
    public static readonly PlayerEvent<float, long> OnPlayerDamagedLocally = new PlayerEvent<float, long>();

    #region Input

    public static event Action<int> OnDirectionalFireInput;
    public static void DirectionalFireInput(int dir)
    {
        if (OnDirectionalFireInput != null)
            OnDirectionalFireInput(dir);
    }

    public static event Action<int> OnFireDown;
    public static void FireDown(int dir)
    {
        if (OnFireDown != null)
            OnFireDown(dir);
    }

    /// <summary>
    /// Asks the battle server to activate the special; the server answers through OnSpecialActivated.
    /// </summary>
    public static void SpecialClicked(SpecialAbility type)
    {
        if (NetworkGameHandler.IsNetworkGame())
            NetworkGameHandler.Instance.SendMessageToServer(MessageHandler.MessageType.SPECIAL_ABILITY_ACTIVATED, true, type);
    }

    /// <summary>
    /// An activated special and its cooldown.
    /// </summary>
    public static event Action<SpecialAbility, int> OnSpecialActivated;

    #endregion

    #region Firing

    public static event Action<int, float, float> OnDirectionalCooldownChanged;
    public static void DirectionalCooldownChanged(int dir, float time, float remaining)
    {
        if (OnDirectionalCooldownChanged != null)
            OnDirectionalCooldownChanged(dir, time, remaining);
    }

    public static event Action<int, long> OnPlayerFiredLocally;
    public static void PlayerFiredLocally(int dir, long timeStamp)
    {
        if (OnPlayerFiredLocally != null)
            OnPlayerFiredLocally(dir, timeStamp);
    }

    public static event Action<NetworkPlayerShip, int> OnShipInLocalFiringRange;
    public static void ShipInLocalFiringRange(NetworkPlayerShip ship, int dir)
    {
        if (OnShipInLocalFiringRange != null)
            OnShipInLocalFiringRange(ship, dir);
    }

    public static event Action<NetworkPlayerShip, int> OnShipLeftLocalFiringRange;
    public static void ShipLeftLocalFiringRange(NetworkPlayerShip ship, int dir)
    {
        if (OnShipLeftLocalFiringRange != null)
            OnShipLeftLocalFiringRange(ship, dir);
    }

    /// <summary>
    /// Asks whoever holds the damage of the guns on side dir; they answer through the callback.
    /// </summary>
    public static event Action<Action<List<AreaDamageData>>, int> OnRequestDamageData;
    public static void RequestDamageData(Action<List<AreaDamageData>> callback, int dir)
    {
        if (OnRequestDamageData != null)
            OnRequestDamageData(callback, dir);
    }

    public static event Action<StatusEffectType> OnStatusEffectEnded;
    public static void StatusEffectEnded(StatusEffectType type)
    {
        if (OnStatusEffectEnded != null)
            OnStatusEffectEnded(type);
    }

    #endregion

    #region Players

    public static event Action<Transform> OnNetworkPlayerSpawned;
    public static void NetworkPlayerSpawned(Transform player)
    {
        if (OnNetworkPlayerSpawned != null)
            OnNetworkPlayerSpawned(player);
    }

    public static event Action<Transform> OnNetworkPlayerDestroyed;
    public static void NetworkPlayerDestroyed(Transform player)
    {
        if (OnNetworkPlayerDestroyed != null)
            OnNetworkPlayerDestroyed(player);
    }

    public static event Action<string, string> OnPlayerKilled;
    public static void PlayerKilled(string victimID, string killerID)
    {
        if (OnPlayerKilled != null)
            OnPlayerKilled(victimID, killerID);
    }

    /// <summary>
    /// The local player asked to be spawned again.
    /// </summary>
    public static event Action OnNetworkRequestPlayerRespawn;
    public static void NetworkRequestPlayerRespawn()
    {
        if (OnNetworkRequestPlayerRespawn != null)
            OnNetworkRequestPlayerRespawn();
    }

    #endregion

    #region Match time

    /// <summary>
    /// Seconds left in the match.
    /// </summary>
    public static event Action<int> NetworkMatchOnTimeLeftUpdated;

    /// <summary>
    /// Seconds left until the next match starts.
    /// </summary>
    public static event Action<int> NetworkMatchOnRestartTimeLeftUpdated;

    #endregion

    #region Pickups

    /// <summary>
    /// Answered by the pool that spawns pickups; returns the spawned instance.
    /// </summary>
    public static event Func<Transform, Transform> OnRequestSpawnPickup;

    public static event Action<Transform> OnDespawnPickup;
    public static void DespawnPickup(Transform pickup)
    {
        if (OnDespawnPickup != null)
            OnDespawnPickup(pickup);
    }

    #endregion

    #region Scores

    public static event Action<NetworkScores> OnAddNetworkScore;
    public static void AddNetworkScore(NetworkScores score)
    {
        cachedScores.Add(score);
        if (OnAddNetworkScore != null)
            OnAddNetworkScore(score);
    }

    public static event Action<string> OnRemoveNetworkScore;
    public static void RemoveNetworkScore(string playerID)
    {
        cachedScores.RemoveAll(x => x.PlayerID == playerID);
        if (OnRemoveNetworkScore != null)
            OnRemoveNetworkScore(playerID);
    }

    public static event Action<string, Action<NetworkScores>> OnRequestNetworkScore;

    /// <summary>
    /// The score of one player, from whoever holds the scores; the callback is not called when no
    /// one has that player's score.
    /// </summary>
    public static void RequestNetworkScore(string playerID, Action<NetworkScores> callback)
    {
        if (OnRequestNetworkScore != null)
            OnRequestNetworkScore(playerID, callback);
    }

    private static readonly List<NetworkScores> cachedScores = new List<NetworkScores>();

    /// <summary>
    /// Answers at once with a copy of the scores received so far. requestFromServer also asks the
    /// battle server for fresh scores.
    /// </summary>
    public static void RequestNetworkScores(Action<List<NetworkScores>> callback, bool requestFromServer)
    {
        if (requestFromServer && NetworkGameHandler.IsNetworkGame())
            NetworkGameHandler.Instance.SendMessageToServer(MessageConstants.SCORESUPDATE, true);

        if (callback != null)
            callback(new List<NetworkScores>(cachedScores));
    }

    #endregion
}
