/*
 * A match player: peer id, display name and whether it is the local player, all set together by
 * SetNetworkPlayer.
 */
namespace DaldeRio.Networking
{
	public interface INetworkPlayer
	{
		bool IsOurself { get; set; }

		string PeerId { get; set; }

		string DisplayName { get; set; }

		void SetNetworkPlayer(string _peerId, bool _isOurself, string _displayName);
	}
}
