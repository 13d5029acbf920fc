// Stand-in for the GameSparks SDK's GameSparksRTUnity (a player's real-time session) and for the game's real-time server its sessions join, which is not rebuilt. The server does only what the game's code needs to run a match: it answers a player's joining (op 201) with that player's spawn pose (op 28), passes each player's message on to the other players and tells them of a player who leaves; it has no damage or scoring rules, so no hit, health, score or end of match comes from it.
using System;
using System.Collections.Generic;
using GameSparks.RT;
using UnityEngine;

/// <summary>
/// A player's real-time session. The sessions joined with Connect make up the match; the packets the
/// server sends a session reach its onPacket after the frame's updates, as if over the network. A
/// session that leaves with Disconnect is named to the others' onPlayerDisconnect by its peer id.
/// </summary>
public partial class GameSparksRTUnity
{
    private const int JoinedOpCode = 201, SpawnPoseOpCode = 28, PoseOpCode = 25;

    /// <summary>The spawn points lie on a ring of this radius around the arena's centre.</summary>
    private const float SpawnRingRadius = 150f;

    private static GameSparksRTUnity instance;

    private static readonly Dictionary<int, GameSparksRTUnity> match = new Dictionary<int, GameSparksRTUnity>();
    private static readonly List<KeyValuePair<GameSparksRTUnity, RTPacket>> inFlight = new List<KeyValuePair<GameSparksRTUnity, RTPacket>>();

    private int peerId;
    private string playerId;
    private Action<RTPacket> onPacket;
    private Action<int> onPlayerDisconnect;

    static GameSparksRTUnity()
    {
        FrameLoop.Ticked += Deliver;
        FrameLoop.Resetting += () => { match.Clear(); inFlight.Clear(); };
    }

    public static GameSparksRTUnity Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameSparksRTUnity();
            }
            return instance;
        }
    }

    /// <summary>Sets the session up for the match's player with this peer id and account id.</summary>
    public void Configure(int peerId, string playerId, Action<RTPacket> onPacket, Action<int> onPlayerDisconnect)
    {
        this.peerId = peerId;
        this.playerId = playerId;
        this.onPacket = onPacket;
        this.onPlayerDisconnect = onPlayerDisconnect;
    }

    /// <summary>Joins the match, in place of any session joined before with the same peer id.</summary>
    public void Connect()
    {
        match[peerId] = this;
        Debug.Log("GameSparksRT: peer " + peerId + " (" + playerId + ") joined the match.");
    }

    /// <summary>Leaves the match, if this session is in it, and tells each session still in it this peer id.</summary>
    public void Disconnect()
    {
        if (!InMatch())
            return;

        match.Remove(peerId);
        Debug.Log("GameSparksRT: peer " + peerId + " (" + playerId + ") left the match.");
        foreach (GameSparksRTUnity other in new List<GameSparksRTUnity>(match.Values))
        {
            if (other.onPlayerDisconnect != null)
                other.onPlayerDisconnect(peerId);
        }
    }

    public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data)
    {
        Serve(opCode, data, null, new int[0]);
    }

    /// <summary>Sends to the peers in targetPlayers, or to all the others when none are given.</summary>
    public void SendBytes(int opCode, GameSparksRT.DeliveryIntent intent, ArraySegment<byte> payload, params int[] targetPlayers)
    {
        Serve(opCode, null, payload.ToArray(), targetPlayers);
    }

    /// <summary>
    /// The server's part. A joining player gets its spawn pose (sent as peer 0): its account id at 1, x, z
    /// and yaw at 5, 6 and 7. Every message goes on to the other players, or to the targets alone: bytes
    /// as they are; a pose (object id, x, z, yaw, ...) with the object id at 1 and x, z and yaw at 5, 6
    /// and 7; any other values after the sender's account id at 1.
    /// </summary>
    private void Serve(int opCode, RTData data, byte[] bytes, int[] targets)
    {
        if (!InMatch())
            return;

        if (opCode == JoinedOpCode)
            inFlight.Add(new KeyValuePair<GameSparksRTUnity, RTPacket>(this, new RTPacket(SpawnPoseOpCode, 0, SpawnPose(), null)));

        RTData passed = data != null ? Passed(opCode, data) : null;
        foreach (GameSparksRTUnity other in match.Values)
        {
            if (other != this && (targets.Length == 0 || Array.IndexOf(targets, other.peerId) >= 0))
                inFlight.Add(new KeyValuePair<GameSparksRTUnity, RTPacket>(other, new RTPacket(opCode, peerId, passed, bytes)));
        }
    }

    private bool InMatch()
    {
        GameSparksRTUnity joined;
        return match.TryGetValue(peerId, out joined) && joined == this;
    }

    private RTData Passed(int opCode, RTData data)
    {
        RTData passed = new RTData();
        foreach (KeyValuePair<uint, object> value in data.Values)
        {
            if (opCode != PoseOpCode)
                passed.Set(value.Key + 1, value.Value);
            else if (value.Key <= 4)
                passed.Set(value.Key == 1 ? 1 : value.Key + 3, value.Value);
        }
        return opCode == PoseOpCode ? passed : passed.SetString(1, playerId);
    }

    /// <summary>
    /// A place of its own for each peer: on the ring, a golden angle (137.5 degrees) on from the peer
    /// before it, so no two players of a match share one; facing the centre.
    /// </summary>
    private RTData SpawnPose()
    {
        float angle = (peerId - 1) * 137.5f;
        float radians = angle * Mathf.Deg2Rad;
        return new RTData().SetString(1, playerId)
            .SetFloat(5, Mathf.Sin(radians) * SpawnRingRadius)
            .SetFloat(6, Mathf.Cos(radians) * SpawnRingRadius)
            .SetFloat(7, (angle + 180f) % 360f);
    }

    private static void Deliver()
    {
        KeyValuePair<GameSparksRTUnity, RTPacket>[] due = inFlight.ToArray();
        inFlight.Clear();
        foreach (KeyValuePair<GameSparksRTUnity, RTPacket> packet in due)
        {
            if (match.ContainsValue(packet.Key) && packet.Key.onPacket != null)
                packet.Key.onPacket(packet.Value);
        }
    }
}
