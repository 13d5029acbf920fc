/*
 * Network news (sign-in, readiness, matches, players leaving, invitations, achievements, chat,
 * server script messages, errors and player searches) reaches any subscriber through these static
 * events, each paired with a raiser method that invokes it. A raiser first checks that its event
 * has a subscriber, so raising one with none attached does nothing instead of throwing. Because
 * the events are static, a handler stays attached until its owner removes it.
 * GameSparksNetworkTransport.Init hooks ScriptMessageReceived to GameSparks'
 * ScriptMessage.Listener, and LocalSessionTransport.SearchPlayers raises PlayerListReceived
 * straight away with an empty result.
 */
using System;
using GameSparks.Api.Messages;
using GameSparks.Core;

namespace DaldeRio.Networking
{
    /// <summary>
    /// Match, chat, account and clan events from the network. NetworkGameHandler and the transport
    /// call the raisers; menus subscribe to the events.
    /// </summary>
    public static class NetworkEvents
    {
        public static event Action<AuthType, bool> OnAuthenticated;
        public static void Authenticated(AuthType type, bool isSuccess)
        {
            if (OnAuthenticated != null)
                OnAuthenticated(type, isSuccess);
        }

        public static event Action OnNetworkReady;
        public static void NetworkReady()
        {
            if (OnNetworkReady != null)
                OnNetworkReady();
        }

        public static event Action<NetworkPlayer> OnMatchHasBeenFound;
        /// <summary>
        /// The player passed is the local player, not the opponent found.
        /// </summary>
        public static void MatchHasBeenFound(NetworkPlayer self)
        {
            if (OnMatchHasBeenFound != null)
                OnMatchHasBeenFound(self);
        }

        public static event Action<NetworkPlayer> OnMatchStarted;
        public static void MatchStarted(NetworkPlayer self)
        {
            if (OnMatchStarted != null)
                OnMatchStarted(self);
        }

        public static event Action OnPlayerLeftTheMatch;
        public static void PlayerLeftTheMatch()
        {
            if (OnPlayerLeftTheMatch != null)
                OnPlayerLeftTheMatch();
        }

        /// <summary>
        /// Raised when fewer than two players are left in the room.
        /// </summary>
        public static event Action OnAllLeft;
        /// <summary>
        /// Calling AllLeft does not count the players; the caller decides when fewer than two are
        /// left.
        /// </summary>
        public static void AllLeft()
        {
            if (OnAllLeft != null)
                OnAllLeft();
        }

        public static event Action<string> OnHasInvitation;
        public static void HasInvitation(string name)
        {
            if (OnHasInvitation != null)
                OnHasInvitation(name);
        }

        public static event Action<string, string, string> OnAchievementEarned;
        public static void AchievementEarned(string achievementId, string title, string message)
        {
            if (OnAchievementEarned != null)
                OnAchievementEarned(achievementId, title, message);
        }

        public static event Action<string, string> OnGlobalChatMessageReceived;
        public static void ReceivedGlobalChatMessage(string sender, string message)
        {
            if (OnGlobalChatMessageReceived != null)
                OnGlobalChatMessageReceived(sender, message);
        }

        public static event Action<string, string> OnClanChatMessageReceived;
        public static void ReceivedClanChatMessage(string sender, string message)
        {
            if (OnClanChatMessageReceived != null)
                OnClanChatMessageReceived(sender, message);
        }

        /// <summary>
        /// A message pushed by the server's scripts, such as "NEW_DIVISION".
        /// </summary>
        public static event Action<ScriptMessage> OnScriptMessageReceived;
        /// <summary>
        /// GameSparksNetworkTransport.Init registers this as ScriptMessage.Listener, removing it
        /// before adding it, so a second Init does not deliver each message twice.
        /// </summary>
        public static void ScriptMessageReceived(ScriptMessage message)
        {
            if (OnScriptMessageReceived != null)
                OnScriptMessageReceived(message);
        }

        /// <summary>
        /// The errors of a failed server request.
        /// </summary>
        public static event Action<GSData> OnErrorOccurred;
        public static void ErrorOccurred(GSData errors)
        {
            if (OnErrorOccurred != null)
                OnErrorOccurred(errors);
        }

        public static event Action<SearchPlayersResult> OnPlayerListReceived;
        /// <summary>
        /// LocalSessionTransport.SearchPlayers calls this before returning, so a menu has to
        /// subscribe before it starts a search or it misses the result.
        /// </summary>
        public static void PlayerListReceived(SearchPlayersResult result)
        {
            if (OnPlayerListReceived != null)
                OnPlayerListReceived(result);
        }

        public static event Action<ClanInfo> OnClanInfoReceived;

        public static event Action<ClanBattleInvitation> OnClanBattleStarted;
    }
}
