/// <summary>
/// A ship in a multiplayer match. The client that controls it is its master.
/// </summary>
public interface INetworkShipController
{
    string GetPlayerID { get; }

    bool IsMaster { get; }

    void SetAsMaster();
}
