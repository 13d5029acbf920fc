namespace DaldeRio.Networking
{
    /// <summary>
    /// The transport over Unity networking; the listener is given when it is created.
    /// </summary>
    public class UnityNetworkTransport : LocalSessionTransport
    {
        public static UnityNetworkTransport Realtime(ITransportListener listener)
        {
            var transport = new UnityNetworkTransport();
            transport.Init(listener);
            return transport;
        }

        protected override NetworkPlayer CreatePlayer(string peerId, bool isOurself, string name, string globalUserId)
        {
            var player = new NetworkPlayer(peerId, isOurself, name);
            player.GlobalUserId = globalUserId;
            return player;
        }
    }
}
