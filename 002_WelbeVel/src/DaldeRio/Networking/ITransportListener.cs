/*
 * Callbacks the transport raises back to the game: room setup and connection, peers joining or
 * leaving, real-time messages, chat, invitations, sign-in results and achievements. Disconnects
 * arrive by id or as a NetworkPlayer, and messages as a NetworkReader or a GameSparks RTPacket, so
 * implementers handle both overloads.
 */
using GameSparks.RT;

namespace DaldeRio.Networking
{
	public interface ITransportListener
	{
		void OnRoomSetupProgress(float percent);

		void OnRoomConnected(bool success);

		void OnLeftRoom();

		void OnParticipantLeft(NetworkPlayer participant);

		void OnPeersConnected(string[] participantIds);

		void OnPeersDisconnected(string[] participantIds);

		void OnPeerConnected(string peerID);

		void OnPeerDisconnected(string peerID);

		void OnPeerDisconnected(NetworkPlayer player);

		void OnRealTimeMessageReceived(bool isReliable, string senderId, NetworkReader data);

		void OnRealTimeMessageReceived(bool isReliable, string senderId, RTPacket data);

		void OnGlobalChatMessageReceived(string sender, string message);

		void OnClanChatMessageReceived(string sender, string message);

		void OnInvitation(string name);

		/// <summary>
		/// Reports which AuthType was attempted and whether it succeeded.
		/// </summary>
		void OnAuthenticated(AuthType type, bool isSuccess);

		void OnNetworkAvailable();

		void OnAchievementUnlocked(string achievementId, string title, string message);
	}
}
