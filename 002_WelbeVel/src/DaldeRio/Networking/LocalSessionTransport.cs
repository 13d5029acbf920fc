using System;
using System.Collections.Generic;
using UnityEngine;

namespace DaldeRio.Networking
{
    /// <summary>
    /// The part the game's transports share when no game server is reachable. The player signs in
    /// as the device's local user; a match is a session that holds that player, as peer 1, and only
    /// the peers a test put into it. Messages sent go nowhere and nothing arrives from peers or clans;
    /// a chat line sent is delivered back to the sender and kept for the history. A player search
    /// finds no one, as no other player is known.
    /// </summary>
    public abstract class LocalSessionTransport : ITransport
    {
        /// <summary>
        /// The peer number a real-time session gives its first player.
        /// </summary>
        protected const string LocalPeerId = "1";

        protected ITransportListener listener;
        protected NetworkPlayer self;

        /// <summary>
        /// The peers the next session opened takes in, put there only by AddPeerToNextRoomForTest.
        /// </summary>
        private static readonly List<string[]> peersForNextRoom = new List<string[]>();

        protected readonly List<NetworkPlayer> peers = new List<NetworkPlayer>();
        private readonly List<string[]> globalChat = new List<string[]>();
        private readonly List<string[]> clanChat = new List<string[]>();

        private bool authorized;
        private bool inRoom;
        private string displayName;

        public Action<string> onLogEvent { get; set; }

        public virtual void Init(ITransportListener listener)
        {
            this.listener = listener;
        }

        public void Authorize(bool silent, Action<bool> mAuthCallback, string uid = "", AuthType authType = AuthType.Device)
        {
            authorized = true;
            Log("Authorized as the local player (" + authType + ")");

            if (listener != null)
                listener.OnAuthenticated(authType, true);
            if (mAuthCallback != null)
                mAuthCallback(true);
        }

        public bool IsAuthorized()
        {
            return authorized;
        }

        public bool IsReady()
        {
            return authorized;
        }

        public NetworkPlayer GetSelf()
        {
            if (self == null)
            {
                string userId = Social.localUser != null ? Social.localUser.id : null;
                self = CreatePlayer(LocalPeerId, true, displayName ?? LocalUserName(), string.IsNullOrEmpty(userId) ? LocalPeerId : userId);
            }
            return self;
        }

        protected abstract NetworkPlayer CreatePlayer(string peerId, bool isOurself, string name, string globalUserId);

        /// <summary>
        /// For tests only: the next session opened holds, besides the local player, a peer with this
        /// account id and name, as when the server matches an opponent. The peer sends nothing.
        /// </summary>
        public static void AddPeerToNextRoomForTest(string globalUserId, string name)
        {
            peersForNextRoom.Add(new[] { globalUserId, name });
        }

        /// <summary>
        /// The local player, or a peer of the session, found by peer number or account id.
        /// </summary>
        public NetworkPlayer GetParticipant(string participantId)
        {
            NetworkPlayer player = GetSelf();
            if (participantId == player.PeerId || participantId == player.GlobalUserId)
                return player;
            return peers.Find(p => participantId == p.PeerId || participantId == p.GlobalUserId);
        }

        public List<NetworkPlayer> GetConnectedParticipants()
        {
            var players = new List<NetworkPlayer>();
            if (inRoom)
            {
                players.Add(GetSelf());
                players.AddRange(peers);
            }
            return players;
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, uint skillLevel)
        {
            OpenSession();
        }

        public void CreateQuickGame(string match, uint skillLevel)
        {
            OpenSession();
        }

        public void CreateWithInvitationScreen(uint minOpponents, uint maxOppponents, uint variant)
        {
            OpenSession();
        }

        /// <summary>
        /// No one can be reached to invite.
        /// </summary>
        public void InvitePlayerToPrivateMatch(List<string> players, uint variant = 0u)
        {
            Log("No players can be invited: there is no game server");
        }

        /// <summary>
        /// No invitation ever arrives, so there is none to accept.
        /// </summary>
        public void AcceptFromInbox()
        {
            Log("No invitations to accept");
        }

        public void AcceptInvitation(string invitationId)
        {
            Log("No invitation " + invitationId + " to accept");
        }

        public void HasInvitations(Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }

        /// <summary>
        /// Opens the session: its members are the local player and the peers put into it for a test.
        /// </summary>
        protected virtual void OpenSession()
        {
            if (listener != null)
                listener.OnRoomSetupProgress(100f);

            foreach (string[] peer in peersForNextRoom)
                peers.Add(CreatePlayer((peers.Count + 2).ToString(), false, peer[1], peer[0]));
            peersForNextRoom.Clear();

            inRoom = true;
            if (listener != null)
                listener.OnRoomConnected(true);
        }

        public virtual void LeaveRoom()
        {
            if (!inRoom)
                return;

            inRoom = false;
            peers.Clear();
            if (listener != null)
                listener.OnLeftRoom();
        }

        /// <summary>
        /// No peer receives anything and the sender does not receive its own messages.
        /// </summary>
        public virtual void SendMessageToAll(bool isReliable, byte[] data)
        {
        }

        public virtual void SendMessageToPeer(int peerId, bool isReliable, byte[] data)
        {
        }

        public void ChangeDisplayName(string newName)
        {
            displayName = newName;
            if (self != null)
                self.DisplayName = newName;
        }

        /// <summary>
        /// The line is kept and delivered, with the sender's name, to the local player: the sender.
        /// </summary>
        public void SendGlobalChatMessage(string message)
        {
            globalChat.Add(new[] { GetSelf().DisplayName, message });
            if (listener != null)
                listener.OnGlobalChatMessageReceived(GetSelf().DisplayName, message);
        }

        public void SendClanChatMessage(string message)
        {
            clanChat.Add(new[] { GetSelf().DisplayName, message });
            if (listener != null)
                listener.OnClanChatMessageReceived(GetSelf().DisplayName, message);
        }

        /// <summary>
        /// Delivers again the last lines kept, oldest first.
        /// </summary>
        public void RequestLastGlobalChatMessages(int entryCount)
        {
            if (listener == null)
                return;
            for (int i = Math.Max(0, globalChat.Count - entryCount); i < globalChat.Count; i++)
                listener.OnGlobalChatMessageReceived(globalChat[i][0], globalChat[i][1]);
        }

        public void RequestLastClanChatMessages(int entryCount)
        {
            if (listener == null)
                return;
            for (int i = Math.Max(0, clanChat.Count - entryCount); i < clanChat.Count; i++)
                listener.OnClanChatMessageReceived(clanChat[i][0], clanChat[i][1]);
        }

        public void ClanCreate(string name) { LogNoServer("ClanCreate"); }

        public void ClanDrop() { LogNoServer("ClanDrop"); }

        public void ClanJoin(string clanId) { LogNoServer("ClanJoin"); }

        public void ClanLeave() { LogNoServer("ClanLeave"); }

        public void ClanApplicationApprove(string applicationId) { LogNoServer("ClanApplicationApprove"); }

        public void ClanApplicationReject(string applicationId) { LogNoServer("ClanApplicationReject"); }

        public void ClanSearch(string name) { LogNoServer("ClanSearch"); }

        public void ClanInfo(string clanId = null) { LogNoServer("ClanInfo"); }

        public void ClanInvite(string inviteeId) { LogNoServer("ClanInvite"); }

        public void ClanKickMember(string memberId) { LogNoServer("ClanKickMember"); }

        public void ClanInvitationList(string clanId = null, string inviteeId = null) { LogNoServer("ClanInvitationList"); }

        public void ClanInvitationAccept(string invitationId) { LogNoServer("ClanInvitationAccept"); }

        public void ClanInvitationDecline(string invitationId) { LogNoServer("ClanInvitationDecline"); }

        public void ClanBattleInvitationCreate(string inviteeClanId) { LogNoServer("ClanBattleInvitationCreate"); }

        public void ClanBattleInvitationCancel() { LogNoServer("ClanBattleInvitationCancel"); }

        public void ClanBattleInvitationAccept(string invitationId) { LogNoServer("ClanBattleInvitationAccept"); }

        public void ClanBattleInvitationReject(string invitationId) { LogNoServer("ClanBattleInvitationReject"); }

        public void ClanBattleInvitationList() { LogNoServer("ClanBattleInvitationList"); }

        public void ClanBattleJoin(string invitationId) { LogNoServer("ClanBattleJoin"); }

        public void ClanBattleRequestScore() { LogNoServer("ClanBattleRequestScore"); }

        /// <summary>
        /// Answers at once: no other player is known, so the list is empty.
        /// </summary>
        public void SearchPlayers(string displayName)
        {
            NetworkEvents.PlayerListReceived(new SearchPlayersResult());
        }

        private static string LocalUserName()
        {
            string name = Social.localUser != null ? Social.localUser.userName : null;
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }

        private void LogNoServer(string request)
        {
            Log(request + ": no game server to answer");
        }

        protected void Log(string message)
        {
            message = GetType().Name + ": " + message;
            Debug.Log(message);
            if (onLogEvent != null)
                onLogEvent(message);
        }
    }
}
