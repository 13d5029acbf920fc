namespace DaldeRio.Networking
{
    /// <summary>
    /// The first byte of the real-time messages that NetworkGameHandler handles itself, with the
    /// ids from MessageConstants.
    /// </summary>
    public enum NetworkCommandCode : byte
    {
        SyncTransform = MessageConstants.SYNCTRANSFORM,
        ObjectRPC = MessageConstants.OBJECTRPC,
        RequestSyncAll = MessageConstants.REQUESTSYNC,
        PeerJoinedGame = MessageConstants.CONNECTEDTOGAME
    }
}
