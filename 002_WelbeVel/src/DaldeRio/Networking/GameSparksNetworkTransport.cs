using System;
using System.IO;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using WelbeVel.NetworkHub;

namespace DaldeRio.Networking
{
    /// <summary>
    /// The transport over a GameSparks real-time session. Opening a match joins the session as the
    /// local player; messages to all and to a peer go through it, and what it receives goes to the listener (values
    /// as an RTPacket, bytes as a NetworkReader). A peer that leaves the session leaves the match's
    /// participants, and leaving the room leaves the session. Script messages pushed by the server go to
    /// NetworkEvents.
    /// </summary>
    public class GameSparksNetworkTransport : LocalSessionTransport
    {
        public static GameSparksNetworkTransport Realtime()
        {
            return new GameSparksNetworkTransport();
        }

        public override void Init(ITransportListener listener)
        {
            base.Init(listener);

            ScriptMessage.Listener -= NetworkEvents.ScriptMessageReceived;
            ScriptMessage.Listener += NetworkEvents.ScriptMessageReceived;
        }

        protected override NetworkPlayer CreatePlayer(string peerId, bool isOurself, string name, string globalUserId)
        {
            // The server gives each player the Stats of its ship; none are kept here, so the game's
            // own fallbacks apply.
            return new GameSparksNetworkPlayer(peerId, isOurself, name, globalUserId, new GSRequestData().AddObject("Stats", new GSData()));
        }

        /// <summary>
        /// The first byte, the command code, is the op code of the session's message.
        /// </summary>
        public override void SendMessageToAll(bool isReliable, byte[] data)
        {
            GameSparksRTUnity.Instance.SendBytes(data[0], isReliable ? GameSparksRT.DeliveryIntent.RELIABLE : GameSparksRT.DeliveryIntent.UNRELIABLE, new ArraySegment<byte>(data));
        }

        public override void SendMessageToPeer(int peerId, bool isReliable, byte[] data)
        {
            GameSparksRTUnity.Instance.SendBytes(data[0], isReliable ? GameSparksRT.DeliveryIntent.RELIABLE : GameSparksRT.DeliveryIntent.UNRELIABLE, new ArraySegment<byte>(data), peerId);
        }

        protected override void OpenSession()
        {
            GameSparksRTUnity.Instance.Configure(int.Parse(GetSelf().PeerId), GetSelf().GlobalUserId, OnPacket, OnPlayerDisconnect);
            GameSparksRTUnity.Instance.Connect();
            // The local player's SelectedShip is the ship its account has equipped as the match opens.
            ((GSRequestData)((GameSparksNetworkPlayer)GetSelf()).ScriptData).AddNumber("SelectedShip", NetworkAccount.Instance.CurrentShip);
            base.OpenSession();
        }

        public override void LeaveRoom()
        {
            GameSparksRTUnity.Instance.Disconnect();
            base.LeaveRoom();
        }

        private void OnPlayerDisconnect(int peerId)
        {
            NetworkPlayer player = GetParticipant(peerId.ToString());
            if (peers.Remove(player))
                listener.OnParticipantLeft(player);
        }

        private void OnPacket(RTPacket packet)
        {
            if (packet.Data != null)
                listener.OnRealTimeMessageReceived(true, packet.Sender.ToString(), packet);
            else
                listener.OnRealTimeMessageReceived(true, packet.Sender.ToString(), new NetworkReader(new BinaryReader(packet.Stream).ReadBytes(packet.StreamLength)));
        }
    }
}
