/*
 * Contract for the networking backend: sign-in, match rooms, peer messages, chat, clans and player
 * search. Init takes the ITransportListener and Authorize takes a bool callback. Nearly every
 * other method returns void, so their outcomes can only come back later, through that listener or
 * the Action callbacks of Authorize and HasInvitations.
 */
using System;
using System.Collections.Generic;

namespace DaldeRio.Networking
{
	public interface ITransport
	{
		/// <summary>
		/// The counts and variant are unsigned, so negative values cannot be passed.
		/// </summary>
		void CreateWithInvitationScreen(uint minOpponents, uint maxOppponents, uint variant);

		void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, uint skillLevel);

		/// <summary>
		/// An overload that takes a match string in place of the opponent counts and variant.
		/// </summary>
		void CreateQuickGame(string match, uint skillLevel);

		/// <summary>
		/// The variant defaults to 0 when left out.
		/// </summary>
		void InvitePlayerToPrivateMatch(List<string> players, uint variant = 0u);

		void AcceptFromInbox();

		void AcceptInvitation(string invitationId);

		void SendMessageToAll(bool isReliable, byte[] data);

		/// <summary>
		/// The peer here is an int, while GetParticipant takes a string id.
		/// </summary>
		void SendMessageToPeer(int peerId, bool isReliable, byte[] data);

		void LeaveRoom();

		bool IsReady();

		NetworkPlayer GetSelf();

		NetworkPlayer GetParticipant(string participantId);

		List<NetworkPlayer> GetConnectedParticipants();

		void Init(ITransportListener listener);

		/// <summary>
		/// Both the uid and authType parameters are optional: uid defaults to an empty string and
		/// authType to Device.
		/// </summary>
		void Authorize(bool silent, Action<bool> mAuthCallback, string uid = "", AuthType authType = AuthType.Device);

		void HasInvitations(Action<bool> callback);

		/// <summary>
		/// A settable Action&lt;string&gt; for log text.
		/// </summary>
		Action<string> onLogEvent { get; set; }

		bool IsAuthorized();

		void SendGlobalChatMessage(string message);

		void SendClanChatMessage(string message);

		void RequestLastGlobalChatMessages(int entryCount);

		void RequestLastClanChatMessages(int entryCount);

		void ChangeDisplayName(string newName);

		void ClanCreate(string name);

		void ClanDrop();

		void ClanJoin(string clanId);

		void ClanLeave();

		void ClanApplicationApprove(string applicationId);

		void ClanApplicationReject(string applicationId);

		void ClanSearch(string name);

		/// <summary>
		/// The clanId parameter is optional and defaults to null.
		/// </summary>
		void ClanInfo(string clanId = null);

		void ClanInvite(string inviteeId);

		void ClanKickMember(string memberId);

		/// <summary>
		/// Both filters are optional and default to null.
		/// </summary>
		void ClanInvitationList(string clanId = null, string inviteeId = null);

		void ClanInvitationAccept(string invitationId);

		void ClanInvitationDecline(string invitationId);

		void ClanBattleInvitationCreate(string inviteeClanId);

		void ClanBattleInvitationCancel();

		void ClanBattleInvitationAccept(string invitationId);

		void ClanBattleInvitationReject(string invitationId);

		void ClanBattleInvitationList();

		void ClanBattleJoin(string invitationId);

		void ClanBattleRequestScore();

		void SearchPlayers(string displayName);
	}
}
