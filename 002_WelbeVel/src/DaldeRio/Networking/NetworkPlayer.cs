namespace DaldeRio.Networking
{
    /// <summary>
    /// A player in a match as the transport knows them. PeerId is the number the real-time session
    /// gave the player, as a string; GlobalUserId is the player's account id, which server messages
    /// and scores are keyed by.
    /// </summary>
    public class NetworkPlayer : INetworkPlayer
    {
        public bool IsOurself { get; set; }

        public string PeerId { get; set; }

        public string DisplayName { get; set; }

        public string GlobalUserId { get; set; }

        public NetworkPlayer(string _peerId, bool _isOurself, string _displayName)
        {
            SetNetworkPlayer(_peerId, _isOurself, _displayName);
        }

        public void SetNetworkPlayer(string _peerId, bool _isOurself, string _displayName)
        {
            PeerId = _peerId;
            IsOurself = _isOurself;
            DisplayName = _displayName;
        }
    }
}
