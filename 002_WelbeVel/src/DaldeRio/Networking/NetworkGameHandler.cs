/*
 * Connects game code to a multiplayer transport chosen by transportType, which the
 * multiplayerClient getter creates on first use. Outgoing calls for matchmaking, messages, chat
 * and clans go straight to the transport. The transport calls back through ITransportListener, and
 * those callbacks update isConnected, the network scores and gameState, then raise NetworkEvents.
 * Incoming real-time bytes are routed by their first byte to NetworkGameObjects or to
 * OnMessageReceived subscribers, and server packets go to MessageHandler. A quick game enters
 * SettingUp and moves to Spectator once the room is full, with a shared clock taken from that
 * moment; CleanUp leaves the room and ends in Aborted.
 */
using System;
using System.Collections.Generic;
using GameSparks.RT;
using UnityEngine;
using WelbeVel;

namespace DaldeRio.Networking
{
    public class NetworkGameHandler : global::WelbeVel.Singleton<global::DaldeRio.Networking.NetworkGameHandler>,
        ITransportListener
    {
        public enum TransportType
        {
            GooglePlayServices,
            UNet,
            GameSparks
        }

        /// <summary>
        /// Receives each real-time byte message that the built-in command codes don't consume,
        /// along with the sender id. CleanUp sets it to null, which drops every subscriber at once.
        /// </summary>
        public static Action<string, NetworkReader> OnMessageReceived;

        public enum GameState
        {
            None,
            SettingUp,
            LoadingGame,
            Spectator,
            Playing,
            Finished,
            SetupFailed,
            Aborted
        }

        public static readonly uint MIN_PLAYERS_TO_CHALLENGE = 1, MAX_FRIENDS_TO_CHALLENGE = 4;
        public static readonly uint TWO_PLAYER_MATCH = 1;

        /// <summary>
        /// Above 9, incoming byte messages are only logged and passed to OnMessageReceived, and the
        /// built-in command routing is skipped.
        /// </summary>
        public static int debug = 1;

        /// <summary>
        /// Read only when multiplayerClient builds the transport, so changing it after mpc exists
        /// has no effect.
        /// </summary>
        public TransportType transportType;
        
        /// <summary>
        /// Set true only by a successful OnRoomConnected and false by OnLeftRoom. Incoming byte
        /// messages are dropped while it is false.
        /// </summary>
        [HideInInspector] public bool isConnected;
        
        #region DeviceBasics

        /// <summary>
        /// The number of opponents the room must hold besides this player before the match starts.
        /// It is also the minimum passed when creating games.
        /// </summary>
        [SerializeField] private uint minOpponents = 1;

        #endregion

        private bool _isClanBattleInProgress = false;
        private string _localPlayerClanName;

        public string LocalPlayersLocalPlayerClanName
        {
            get { return _localPlayerClanName; }
        }


        public bool IsClanBattleInProgress
        {
            get { return _isClanBattleInProgress; }
        }

        /// <summary>
        /// sparks is created only for the GameSparks transport, so this needs that transport and
        /// needs multiplayerClient to have been read first.
        /// </summary>
        public string DeviceID => sparks.DeviceID;

        /// <summary>
        /// The setter raises OnStateChanged itself. SwitchGameState is the path that also runs the
        /// OnGameStateChanged hook.
        /// </summary>
        public GameState gameState
        {
            get { return gs; }
            protected set
            {
                gs = value;
                if (OnStateChanged != null) OnStateChanged(gs);
            }
        }

        public static Action<GameState> OnStateChanged;

        /// <summary>
        /// Returns false when there is no instance or the state is None. Any other state, Aborted
        /// included, counts as a network game.
        /// </summary>
        public static bool IsNetworkGame()
        {
            if (!Instance) return false;
            return Instance.gameState != GameState.None;
        }
        
        private GameSparksUnity sparks;
        
        /// <summary>
        /// Only the multiplayerClient getter assigns this. Members that call mpc directly rely on
        /// that getter having run first, as Start does.
        /// </summary>
        private ITransport mpc;
        
        private GameState gs = GameState.None;
        private const int QuickGameOpponents = 1;
        private const int GameVariant = 0;
        
        /// <summary>
        /// Peer ids already announced through PeerJoinedGame, so each joined peer is synced at most
        /// once by OnPeerConnectedToGame. CleanUp clears it.
        /// </summary>
        private List<string> gamePlayers = new List<string>();

        /// <summary>
        /// GetTimeStamp as the match started: the match's players start it together, so the time since
        /// then is the clock they share.
        /// </summary>
        private long matchStartTimeStamp;

        public uint MinOpponentsForMatch => minOpponents;

        /// <summary>
        /// Both quick-game overloads enter SettingUp before asking the transport, so listeners see
        /// the new state before any room callback arrives.
        /// </summary>
        public virtual void CreateQuickGame(uint maxOpponents, uint skillLevel, uint variant = GameVariant)
        {
            SwitchGameState(GameState.SettingUp);
            
            multiplayerClient.CreateQuickGame(minOpponents, maxOpponents, variant, skillLevel);
        }

        public virtual void CreateQuickGame(string match, uint skillLevel)
        {
            SwitchGameState(GameState.SettingUp);
            
            multiplayerClient.CreateQuickGame(match, skillLevel);
        }

        public void IssueAChallengeToGivenPlayers(List<string> players)
        {
            multiplayerClient.InvitePlayerToPrivateMatch(players, 0);
        }

        public void HasInvitations(Action<bool> callback)
        {
            mpc.HasInvitations(callback);
        }
        
        /// <summary>
        /// CleanUp first leaves any current room and switches to Aborted. If the state is None,
        /// that step is skipped.
        /// </summary>
        public void CreateWithInvitationScreen(uint maxOpponents)
        {
            CleanUp();

            multiplayerClient.CreateWithInvitationScreen(minOpponents, maxOpponents, GameVariant);
        }

        public void AcceptFromInbox()
        {
            CleanUp();
            
            multiplayerClient.AcceptFromInbox();
        }

        public void ChangeDisplayName(string newName)
        {
            multiplayerClient.ChangeDisplayName(newName);
        }
        
        public virtual void OnLeftRoom()
        {
            // With the flag cleared, OnRealTimeMessageReceived drops any byte messages that arrive
            // late.
            isConnected = false;
            // Leaving the match leaves the scores of all its players behind.
            NetworkEventManager.RequestNetworkScores(scores => scores.ForEach(score => NetworkEventManager.RemoveNetworkScore(score.PlayerID)), false);
            NetworkEvents.PlayerLeftTheMatch();
        }

        /// <summary>
        /// Removes the leaver's score by GlobalUserId, then raises AllLeft if this player is now
        /// alone or nobody is connected.
        /// </summary>
        public virtual void OnParticipantLeft(NetworkPlayer participant)
        {
            NetworkEventManager.RemoveNetworkScore(participant.GlobalUserId);
            Debug.Log("Participant left: " + participant.PeerId + " participant left: " +
                      multiplayerClient.GetConnectedParticipants().Count);

            IfLessThanTwoPlayersThenAllHaveLeft();
        }

        public virtual void OnPeersDisconnected(string[] participantIds)
        {
            IfLessThanTwoPlayersThenAllHaveLeft();
        }

        /// <summary>
        /// Only logs each connected id with its position in the array, followed by this player's
        /// own peer id.
        /// </summary>
        public virtual void OnPeersConnected(string[] participantIds)
        {
            Debug.Log("Peers connected");

	        int index = 0;
	        
	        foreach (string participantId in participantIds)
			{
				Debug.Log("Player: " + index + " is: " + participantId);
				index++;
			}
	        
	        Debug.Log("My ID is: " + GetSelf().PeerId);
        }

        public virtual void OnPeerConnected(string peerID)
        {
        }

        public virtual void OnPeerDisconnected(string peerID)
        {
        }

        public virtual void OnPeerDisconnected(NetworkPlayer player)
        {
        }

        /// <summary>
        /// Ignored while the state is None, so game code can call it outside a match. Instance must
        /// exist, because it is read without a null check.
        /// </summary>
        public static void SendMessageToAll(bool isReliable, byte[] data)
        {
            if (Instance.gameState == GameState.None) return;

            Instance.multiplayerClient.SendMessageToAll(isReliable, data);
        }

        public static void SendMessageToPeer(int peerID, bool isReliable, byte[] data)
        {
            if (Instance.gameState == GameState.None) return;

            Instance.multiplayerClient.SendMessageToPeer(peerID, isReliable, data);
        }

        /// <summary>
        /// Packs each argument under key index+1. Strings and floats keep their type, and
        /// everything else goes through Convert.ToInt64. For example, ("a", 2.5f, 3) gives a string
        /// at key 1, a float at key 2 and the long 3 at key 3. A null argument becomes 0, a double
        /// is rounded to a whole number, and an object that isn't convertible throws.
        /// </summary>
        public virtual void SendMessageToServer(int opCode, bool isReliable, params object[] data)
        {
            RTData rtData = new RTData();
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] is string) rtData.SetString((uint)i + 1, (string)data[i]);
                else if (data[i] is float) rtData.SetFloat((uint)i + 1, (float)data[i]);
                else rtData.SetInt((uint)i + 1, Convert.ToInt64(data[i]));
            }
            GameSparksRTUnity.Instance.SendData(opCode, isReliable ? GameSparksRT.DeliveryIntent.RELIABLE : GameSparksRT.DeliveryIntent.UNRELIABLE, rtData);
        }

        /// <summary>
        /// Milliseconds this device has run.
        /// </summary>
        public virtual long GetTimeStamp()
        {
            // realtimeSinceStartup is in seconds, and the cast truncates, so 12.3456 s gives 12345
            // ms.
            return (long)(Time.realtimeSinceStartup * 1000f);
        }

        /// <summary>
        /// Milliseconds since the match started, the clock its players share.
        /// </summary>
        public virtual long GetUniversalTimeStamp()
        {
            // If the match started at 50000 and it is now 53000, this returns 3000. Before any
            // match starts, matchStartTimeStamp is 0, so this equals GetTimeStamp.
            return GetTimeStamp() - matchStartTimeStamp;
        }

        public virtual void OnRealTimeMessageReceived(bool isReliable, string senderId, NetworkReader data)
        {
            // Drops the message unless a room connected successfully and has not been left since.
            if (!IsConnected)
                return;

            if (debug > 9)
            {
                Debug.Log("Message from:" + senderId + " message code: " + data.Data[0]);
            }
            else
            {
                // The first byte is the command code. Each built-in code is handled here and
                // returns, so OnMessageReceived never sees it.
                if (data.Data[0] == (byte) NetworkCommandCode.ObjectRPC)
                {
                    NetworkGameObjects.ObjectRPC(data);
                    return;
                }

                if (data.Data[0] == (byte) NetworkCommandCode.SyncTransform)
                {
                    NetworkGameObjects.SyncTransform(data, senderId);
                    return;
                }

                if (data.Data[0] == (byte) NetworkCommandCode.PeerJoinedGame)
                {
                    OnPeerConnectedToGame(senderId);
                    return;
                }

                if (data.Data[0] == (byte) NetworkCommandCode.RequestSyncAll)
                {
                    OnRequestSync(senderId);
                    return;
                }
            }

            // Reached for unrecognised codes, and for every message when debug is above 9.
            if (OnMessageReceived != null)
                OnMessageReceived(senderId, data);
        }

        public virtual void OnRealTimeMessageReceived(bool isReliable, string senderId, RTPacket data)
        {
            // A player's message, passed on by the server, holds at index 1 the id its receivers subscribed under.
            if (data.Sender != 0)
            {
                MessageHandler.BroadcastPlayerMessage(data.OpCode, data.Data.GetString(1), data.Data);
                return;
            }

            // The server's own message (sender 0) goes to every reader of its op code; each picks out its own entry.
            MessageHandler.BroadcastServerMessage(data.OpCode, data.Data);
            foreach (NetworkPlayer player in GetPlayers())
                MessageHandler.BroadcastPlayerMessage(data.OpCode, player.GlobalUserId, data.Data);
        }

        public void OnGlobalChatMessageReceived(string sender, string message)
        {
            NetworkEvents.ReceivedGlobalChatMessage(sender, message);
        }

        public void OnClanChatMessageReceived(string sender, string message)
        {
            NetworkEvents.ReceivedClanChatMessage(sender, message);
        }

        public void SendGlobalChatMessage(string message)
        {
            mpc.SendGlobalChatMessage(message);
        }

        public void SendClanChatMessage(string message)
        {
            mpc.SendClanChatMessage(message);
        }

        public void OnInvitation(string name)
        {
            NetworkEvents.HasInvitation(name);
        }
        
        public void OnAuthenticated(AuthType type, bool success)
        {
            NetworkEvents.Authenticated(type, success);
        }
        
        public virtual void OnNetworkAvailable()
        {
            NetworkEvents.NetworkReady();
        }

        public void OnAchievementUnlocked(string achievementId, string title, string message)
        {
            NetworkEvents.AchievementEarned(achievementId, title, message);
        }

        public void AcceptInvitation()
        {
            multiplayerClient.AcceptInvitation("Not used");
        }

        /// <summary>
        /// Success marks the connection and starts the match once the room holds the player and
        /// minOpponents others; failure changes the state but not isConnected.
        /// </summary>
        public virtual void OnRoomConnected(bool success)
        {
            if (success)
            {
                Debug.Log("Room connected!");

                isConnected = true;

                NetworkEvents.MatchHasBeenFound(GetSelf());

                // The player list includes this player, so with minOpponents at 1 the match starts
                // once two players are in. With fewer, nothing here starts the match.
                if (GetPlayers().Count > minOpponents)
                    OnRoomConnectedSuccess();
            }
            else
            {
                SwitchGameState(GameState.SetupFailed);
                Debug.Log("Room connection failed!");
            }
        }

        /// <summary>
        /// The shared clock is zeroed first, so anything reacting to MatchStarted or to the
        /// Spectator state already reads match time. Every player has a score of 0 before listeners
        /// are told.
        /// </summary>
        protected virtual void OnRoomConnectedSuccess()
        {
            matchStartTimeStamp = GetTimeStamp();
            foreach (NetworkPlayer player in GetPlayers())
                NetworkEventManager.AddNetworkScore(new NetworkScores(player.GlobalUserId, player.DisplayName, 0));

            NetworkEvents.MatchStarted(GetSelf());

            SwitchGameState(GameState.Spectator);
        }

        public virtual void OnRoomSetupProgress(float percent)
        {
            Debug.Log("Room Setup progress: " + percent);
        }

        public virtual void Quit()
        {
            CleanUp();
        }

        /// <summary>
        /// Returns early only from None. Otherwise it tears down in order: network objects, then
        /// the room, message subscribers and the joined-peer list. Aborted is announced last, so
        /// listeners see a finished teardown.
        /// </summary>
        public virtual void CleanUp()
        {
            if (gameState == GameState.None) return;

            Debug.Log("NetworkGameHandler: CLEAN UP");

            NetworkGameObjects.Cleanup();

            multiplayerClient.LeaveRoom();

            OnMessageReceived = null;

            gamePlayers.Clear();

            SwitchGameState(GameState.Aborted);
        }

        public NetworkPlayer GetSelf()
        {
            return multiplayerClient.GetSelf();
        }

        /// <summary>
        /// Finds this player's position in the transport's participant list. If the player is
        /// absent, it logs an error and falls back to 0, which is also the first player's index.
        /// </summary>
        public int GetSelfIndex()
        {
            var index = multiplayerClient.GetConnectedParticipants().IndexOf(GetSelf());
            if (index == -1)
            {
                Debug.LogError("Can't find ourself in participants");
                return 0;
            }

            return index;
        }

        public NetworkPlayer GetPlayer(string participantId)
        {
            return multiplayerClient.GetParticipant(participantId);
        }

        public virtual void Authorize(bool silent, Action<bool> mAuthCallback, string uid = "", AuthType type = AuthType.Device)
        {
            multiplayerClient.Authorize(silent, mAuthCallback, uid, type);
        }

        /// <summary>
        /// Both this and IsAuthorized assume Instance exists and that mpc has already been created.
        /// </summary>
        public static bool isReady()
        {
            return Instance.mpc.IsReady();
        }

        public static bool IsAuthorized()
        {
            return Instance.mpc.IsAuthorized();
        }

        /// <summary>
        /// Returns false when there is no instance, unlike isReady and IsAuthorized, which read
        /// Instance without a check.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                if (Instance == null)
                {
                    return false;
                }

                return Instance.isConnected;
            }
        }

        /// <summary>
        /// Adds the subscriber to the transport's log event. Nothing here removes it again.
        /// </summary>
        public void OnNetworkLogEvent(Action<string> logSubscriber)
        {
            multiplayerClient.onLogEvent += logSubscriber;
        }

        #region Clan

        private void NetworkEvents_OnClanBattleStarted(ClanBattleInvitation invitation)
        {
            // This handler only ever sets the flag to true.
            _isClanBattleInProgress = true;
        }

        private void NetworkEvents_OnClanInfoReceived(ClanInfo clanInfo)
        {
            // Null info leaves the previous clan name in place.
            if (clanInfo == null) 
			{
				Debug.Log("Clan info is null");
				return;
			}

			_localPlayerClanName = clanInfo.clanName;
        }

        public void RequestLastGlobalChatEntries(int entryCount)
        {
            mpc.RequestLastGlobalChatMessages(entryCount);
        }
        
        public void RequestLastClanChatEntries(int entryCount)
        {
            mpc.RequestLastClanChatMessages(entryCount);
        }

        public void ClanCreate(string name)
        {
            mpc.ClanCreate(name);
        }

        public void ClanDrop()
        {
            mpc.ClanDrop();
        }

        public void ClanJoin(string clanId)
        {
            mpc.ClanJoin(clanId);
        }

        public void ClanLeave()
        {
            mpc.ClanLeave();
        }

        public void ClanApplicationApprove(string applicationId)
        {
            mpc.ClanApplicationApprove(applicationId);
        }

        public void ClanApplicationReject(string applicationId)
        {
            mpc.ClanApplicationReject(applicationId);
        }

        public void ClanSearch(string name)
        {
            mpc.ClanSearch(name);
        }

        public void ClanInfo(string clanId = null)
        {
            mpc.ClanInfo(clanId);
        }

        public void ClanInvite(string inviteeId)
        {
            mpc.ClanInvite(inviteeId);
        }

        public void ClanKickMember(string memberId)
        {
            mpc.ClanKickMember(memberId);
        }

        public void ClanInvitationList(string clanId = null, string inviteeId = null)
        {
            mpc.ClanInvitationList(clanId, inviteeId);
        }

        public void ClanInvitationAccept(string invitationId)
        {
            mpc.ClanInvitationAccept(invitationId);
        }

        public void ClanInvitationDecline(string invitationId)
        {
            mpc.ClanInvitationDecline(invitationId);
        }

        public void ClanBattleInvitationCreate(string inviteeClanId)
        {
            mpc.ClanBattleInvitationCreate(inviteeClanId);
        }

        public void ClanBattleInvitationCancel()
        {
            mpc.ClanBattleInvitationCancel();
        }

        public void ClanBattleInvitationAccept(string invitationId)
        {
            mpc.ClanBattleInvitationAccept(invitationId);
        }

        public void ClanBattleInvitationReject(string invitationId)
        {
            mpc.ClanBattleInvitationReject(invitationId);
        }

        public void ClanBattleInvitationList()
        {
            mpc.ClanBattleInvitationList();
        }

        public void ClanBattleRequestScore()
        {
            // Goes through multiplayerClient, so unlike its neighbours it creates the transport if
            // it doesn't exist yet.
            multiplayerClient.ClanBattleRequestScore();
        }

        public void ClanBattleJoin(string invitationId)
        {
            mpc.ClanBattleJoin(invitationId);
        }
        #endregion


        public void SearchPlayers(string displayName)
        {
            mpc.SearchPlayers(displayName);
        }

        protected override void Ini()
        {
            // Subscribes the two clan handlers that keep IsClanBattleInProgress and the clan name
            // current. Nothing here unsubscribes them.
            NetworkEvents.OnClanBattleStarted += NetworkEvents_OnClanBattleStarted;

            NetworkEvents.OnClanInfoReceived += NetworkEvents_OnClanInfoReceived;
        }

        #region Basic

        protected virtual void Start()
        {
            // Reading multiplayerClient here creates the transport from transportType, then hands
            // it this handler.
            multiplayerClient.Init(this);
        }
        #endregion

        #region Network commands

        /// <summary>
        /// Records the peer even when the state isn't yet Spectator or Playing, so a peer announced
        /// that early is never synced by this path later. OnRequestSync covers that case.
        /// </summary>
        protected void OnPeerConnectedToGame(string peerID)
        {
            if (gamePlayers.Contains(peerID))
                return;

            if (gameState == GameState.Spectator || gameState == GameState.Playing)
            {
                if (GetSelf().PeerId != peerID)
                    NetworkGameObjects.Instance.SyncGameObjectsToPeer(peerID);
            }

            gamePlayers.Add(peerID);
        }

        /// <summary>
        /// Unlike OnPeerConnectedToGame, this ignores gamePlayers, so a peer can ask for a full
        /// resync any number of times. It never syncs to this player itself.
        /// </summary>
        protected void OnRequestSync(string peerID)
        {
            if (gameState == GameState.Spectator || gameState == GameState.Playing)
            {
                if (GetSelf().PeerId != peerID)
                    NetworkGameObjects.Instance.SyncGameObjectsToPeer(peerID);
            }
        }

        #endregion

        #region Privates

        /// <summary>
        /// Builds the transport once from transportType. GooglePlayServices, or any other unmatched
        /// value, throws ArgumentOutOfRangeException. The GameSparks case also adds a
        /// GameSparksUnity component to this object and gives it the shared settings.
        /// </summary>
        protected ITransport multiplayerClient
        {
            get
            {
                if (mpc == null)
                {
                    switch (transportType)
                    {
                        case TransportType.UNet:
                            mpc = UnityNetworkTransport.Realtime(this);
                            break;
                        case TransportType.GameSparks:
                            mpc = GameSparksNetworkTransport.Realtime();
                            sparks = gameObject.AddComponent<GameSparksUnity>();
                            sparks.settings = GameSparksSettings.Instance;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                return mpc;
            }
        }

        protected NetworkPlayer GetParticipant(string participantId)
        {
            return multiplayerClient.GetParticipant(participantId);
        }

        protected List<NetworkPlayer> GetPlayers()
        {
            return multiplayerClient.GetConnectedParticipants();
        }

        private void IfLessThanTwoPlayersThenAllHaveLeft()
        {
            // The participant list includes this player, so a count below two means everyone else
            // is gone.
            if (multiplayerClient.GetConnectedParticipants().Count < 2)
            {
                NetworkEvents.AllLeft();
            }
        }

        /// <summary>
        /// Assigning gameState already raises OnStateChanged. The subclass hook runs next, then
        /// OnStateChanged is raised again, so subscribers receive each switch twice.
        /// </summary>
        protected void SwitchGameState(GameState newGameState)
        {
            gameState = newGameState;
            OnGameStateChanged(newGameState);

            if (OnStateChanged != null) OnStateChanged(newGameState);
        }

        /// <summary>
        /// An empty hook for subclasses, which runs after gameState has been updated.
        /// </summary>
        protected virtual void OnGameStateChanged(GameState newGameState)
        {

        }

        #endregion
    }
}
