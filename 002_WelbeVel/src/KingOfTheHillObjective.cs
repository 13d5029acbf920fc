/*
 * Keeps a zone's team presence and score in step with the server. Ships entering or leaving the
 * trigger are tracked in a list, and only the local player's own ship reports to the server: 1
 * when it enters and 0 when it leaves. Server replies carry red and blue counts and scores, which
 * overwrite the local values and tint the sprite toward the leading team. Between replies, each
 * time-left tick adds the leader's margin to its score.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeVel;
using GameSparks.RT;
using System.Linq;
using DaldeRio.Networking;

public class KingOfTheHillObjective : MonoBehaviour
{
    public SpriteRenderer Sprite;
    public Color RedColor;
    public Color BlueColor;

    private NetworkPlayerShip localPlayer;
    /// <summary>
    /// Ships currently inside the trigger; the Contains checks keep each ship listed at most once.
    /// </summary>
    private List<NetworkPlayerShip> players = new List<NetworkPlayerShip>();
    private int redCount;
    private int blueCount;
    private int redScore;
    private int blueScore;

    void Awake()
    {
        NetworkEventManager.NetworkMatchOnTimeLeftUpdated += EventManager_NetworkMatchOnTimeLeftUpdated;
        EventManager.OnPlayerDied += EventManager_OnPlayerDied;

        MessageHandler.SubscribeToServerMessages((int)MessageHandler.ServerOpCodes.OBJECTIVE_KOTH_STATE, ServerMessage_ReceiveObjectiveState);
    }
    void OnDestroy()
    {
        NetworkEventManager.NetworkMatchOnTimeLeftUpdated -= EventManager_NetworkMatchOnTimeLeftUpdated;
        EventManager.OnPlayerDied -= EventManager_OnPlayerDied;

        MessageHandler.UnsubscribeFromServerMessages((int)MessageHandler.ServerOpCodes.OBJECTIVE_KOTH_STATE, ServerMessage_ReceiveObjectiveState);
    }
    void OnTriggerEnter(Collider other)
    {
        // The ship component is looked up on the collider's root object, so colliders on child
        // objects still count.
        var ship = other.transform.root.GetComponent<NetworkPlayerShip>();

        if (ship == null || players.Contains(ship))
            return;

        players.Add(ship);

        // Remote ships are only tracked locally; just the master ship sends its own presence.
        if (ship.IsMaster)
            NetworkGameHandler.Instance.SendMessageToServer((int)MessageHandler.ClientOpCodes.OBJECTIVE_KOTH_STATE, true, 1);
    }
    void OnTriggerExit(Collider other)
    {
        Exit(other.transform.root.GetComponent<NetworkPlayerShip>());
    }
    void Exit(NetworkPlayerShip ship)
    {
        if (!players.Contains(ship))
            return;

        players.Remove(ship);

        if (ship.IsMaster)
            NetworkGameHandler.Instance.SendMessageToServer((int)MessageHandler.ClientOpCodes.OBJECTIVE_KOTH_STATE, true, 0);
    }
    void EventManager_OnPlayerDied()
    {
    }

    void EventManager_NetworkMatchOnTimeLeftUpdated(int time)
    {
        // No score is added on a tie, including an empty zone.
        if (redCount == 0 && blueCount == 0 || redCount == blueCount)
            return;

        // Example: red 3 and blue 1 add 2 to redScore; red 1 and blue 4 add 3 to blueScore.
        if (redCount > blueCount)
            redScore += redCount-blueCount;
        else
            blueScore += blueCount-redCount;
    }

    void ServerMessage_ReceiveObjectiveState(RTData data)
    {
        // Any missing field reads as 0.
        redCount = data.GetInt(1).GetValueOrDefault();
        blueCount = data.GetInt(2).GetValueOrDefault();
        redScore = data.GetInt(3).GetValueOrDefault();
        blueScore = data.GetInt(4).GetValueOrDefault();
        if (redCount == blueCount)
            Sprite.color = Color.white;
        else
            Sprite.color = redCount > blueCount ? RedColor : BlueColor;
    }
}
