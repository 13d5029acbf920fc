/*
 * Keeps the scoreboard in step with a list of NetworkScores, which is fed by network-event
 * callbacks and by server game messages. After every change, OnScoresUpdated rebuilds the
 * ScoreEntry rows under Container, keyed by player ID. Awake subscribes to these sources and
 * requests the current list, and OnDestroy unsubscribes. The changedData flag marks that the list
 * needs sorting. OnEnable does that sort and then picks the UISwitchMenu tab from the game state.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using System.Collections.Generic;
using WelbeVel.NetworkHub;

using GameSparks.RT;
using DaldeRio.Networking;
using MessageType = MessageHandler.MessageType;

#pragma warning disable 0108 // name hiding warning
public class ScoreScreen : MonoBehaviour
{
    public ScoreEntry Prefab;
    public RectTransform Container;

    private List<NetworkScores> playerScores = new List<NetworkScores>();

    private Dictionary<string, ScoreEntry> scoreObjects;
    private UISwitchMenu switchMenu;

    private bool changedData;

    void Awake()
    {
        scoreObjects = new Dictionary<string, ScoreEntry>();

        NetworkEventManager.OnAddNetworkScore += EventManager_OnAddNetworkScore;
        NetworkEventManager.OnRemoveNetworkScore += EventManager_OnRemoveNetworkScore;
        NetworkEventManager.OnRequestNetworkScore += EventManager_OnRequestNetworkScore;
        NetworkEventManager.RequestNetworkScores(EventManager_RequestNetworkScores, true);


        if (switchMenu == null)
        {
            // The menu is looked up here and again in OnEnable, so whichever runs first finds it.
            switchMenu = GetComponent<UISwitchMenu>();
        }

        MessageHandler.SubscribeToServerMessages(MessageType.SERVER_GAME_RESULTS, ServerMessage_EndTimer);
        MessageHandler.SubscribeToServerMessages(MessageType.SERVER_STARTGAME, ServerMessage_RestartGame);
        MessageHandler.SubscribeToServerMessages(MessageType.PLAYER_KILLED, ServerMessage_ScoresUpdate);
    }

    void OnDestroy()
    {
        NetworkEventManager.OnAddNetworkScore -= EventManager_OnAddNetworkScore;
        NetworkEventManager.OnRemoveNetworkScore -= EventManager_OnRemoveNetworkScore;
        NetworkEventManager.OnRequestNetworkScore -= EventManager_OnRequestNetworkScore;

        MessageHandler.UnsubscribeFromServerMessages(MessageType.SERVER_GAME_RESULTS, ServerMessage_EndTimer);
        MessageHandler.UnsubscribeFromServerMessages(MessageType.SERVER_STARTGAME, ServerMessage_RestartGame);
        MessageHandler.UnsubscribeFromServerMessages(MessageType.PLAYER_KILLED, ServerMessage_ScoresUpdate);
    }

    void OnEnable()
    {
        if (switchMenu == null)
        {
            switchMenu = GetComponent<UISwitchMenu>();
        }

        NetworkGameHandler.GameState gameState = NetworkGameHandler.Instance.gameState;

        if(changedData)
        {
            // The list is sorted only when the screen is enabled, and only if it changed since the
            // last sort.
            SortScores.NetworkSort(playerScores);
            changedData = false;
        }

        switch (gameState)
        {
            case NetworkGameHandler.GameState.Spectator:
                {
                    // Spectator shows tab 2, Finished shows tab 3, and every other state shows tab
                    // 0.
                    switchMenu.SetSelection(2);
                    break;
                }
            case NetworkGameHandler.GameState.Finished:
                {
                    switchMenu.SetSelection(3);
                    break;
                }
            case NetworkGameHandler.GameState.None:
            case NetworkGameHandler.GameState.SettingUp:
            case NetworkGameHandler.GameState.LoadingGame:
            case NetworkGameHandler.GameState.SetupFailed:
            case NetworkGameHandler.GameState.Aborted:
            default:
                {
                    switchMenu.SetSelection(0);
                    break;
                }
        }
    }

    void OnScoresUpdated()
    {
        NetworkScores item;

        int playerScoresCount = playerScores.Count;
        // The copy starts with every existing row. Each player still in the list is removed from
        // it, so what remains belongs to players who have left and is destroyed below. For
        // example, with rows for A and B and a list of B and C, a row for C is created, B is kept
        // and A is destroyed.
        Dictionary<string, ScoreEntry> tempScoreObjects = new Dictionary<string, ScoreEntry>(scoreObjects);
        for (int i = 0; i < playerScoresCount; i++)
        {
            item = playerScores[i];

            ScoreEntry scoreObject;
            if (!scoreObjects.TryGetValue(item.PlayerID, out scoreObject))
            {
                scoreObject = Instantiate(Prefab, Container);
                scoreObjects.Add(item.PlayerID, scoreObject);
            }
            else
            {
                tempScoreObjects.Remove(item.PlayerID);
            }

            if (scoreObject.transform.GetSiblingIndex() != i)
            {
                scoreObject.transform.SetSiblingIndex(i + 1);
            }
            scoreObject.SetValues(item);
        }

        foreach (var item2 in tempScoreObjects)
        {
            Destroy(item2.Value.gameObject);
            scoreObjects.Remove(item2.Key);
        }
    }

    void EventManager_RequestNetworkScores(List<NetworkScores> item)
    {
        // The list is copied, so later adds and removes here do not change the caller's list.
        playerScores = new List<NetworkScores>(item);
        changedData = true;
        OnScoresUpdated();
    }

    void EventManager_OnAddNetworkScore(NetworkScores item)
    {
        playerScores.Add(item);
        changedData = true;
        OnScoresUpdated();
    }

    void EventManager_OnRequestNetworkScore(string playerID, System.Action<NetworkScores> callback)
    {
        // Find returns the first entry with this id, or null, in which case the callback is not
        // called.
        NetworkScores result = playerScores.Find(x => x.PlayerID == playerID);

        if (result != null)
        {
            callback(result);
        }
        else
        {
            Debug.LogError("Could not find Score");
        }
    }

    void EventManager_OnRemoveNetworkScore(string item)
    {
        lock (playerScores)
        {
            // The loop bound is reduced after each removal so the index stays inside the shrunken
            // list.
            for (int i = 0, count = playerScores.Count; i < count; i++)
            {
                if (i >= count)
                {
                    break;
                }
                else if (playerScores[i].PlayerID == item)
                {
                    playerScores.RemoveAt(i);
                    count--;
                }
            }
        }
        changedData = true;
        OnScoresUpdated();
    }

    void ServerMessage_EndTimer(RTData data)
    {
        string playerID;
        // Field 1 holds the player count, and each player then takes three fields starting at 2:
        // id, rank change and placement. For example, player 1 uses fields 5, 6 and 7. Ids not in
        // the list are skipped, and a missing value reads as 0.
        int roster = data.GetInt(1).GetValueOrDefault();
        NetworkScores result;

        for (uint i = 0; i < roster; i++)
        {
            playerID = data.GetString(i * 3 + 2);
            result = playerScores.Find(x => x.PlayerID == playerID);
            if (result != null)
            {
                result.RankChange = data.GetInt(i * 3 + 3).GetValueOrDefault();
                // The rank is adjusted by the change the server reports, not replaced.
                result.Rank += result.RankChange;
                result.Placement = data.GetInt(i * 3 + 4).GetValueOrDefault();
            }
        }

        changedData = true;
        OnScoresUpdated();
    }

    void ServerMessage_RestartGame(RTData data)
    {
        int scorelength = playerScores.Count;
        for (int i = 0; i < scorelength; i++)
        {
            // Only RankChange is reset when a game starts. Kills, deaths and rank are left for
            // later messages.
            playerScores[i].RankChange = -500;
        }

        changedData = true;
        OnScoresUpdated();
    }

    void ServerMessage_ScoresUpdate(RTData data)
    {
        string playerID;
        // Each player takes five fields starting at 2: id, kills, deaths, steals and assists. For
        // example, player 1 reads fields 7 to 11.
        int roster = data.GetInt(1).GetValueOrDefault();
        NetworkScores result;

        for (uint i = 0; i < roster; i++)
        {
            playerID = data.GetString(i * 5 + 2);
            result = playerScores.Find(x => x.PlayerID == playerID);
            if (result != null)
            {
                result.Kills = data.GetInt(i * 5 + 3).GetValueOrDefault();
                result.Deaths = data.GetInt(i * 5 + 4).GetValueOrDefault();
                result.Steals = data.GetInt(i * 5 + 5).GetValueOrDefault();
                result.Assists = data.GetInt(i * 5 + 6).GetValueOrDefault();
            }
        }

        changedData = true;
        OnScoresUpdated();
    }

    public void Respawn()
    {
        // Respawn only forwards a request, and the screen changes nothing itself.
        NetworkEventManager.NetworkRequestPlayerRespawn();
    }
}
