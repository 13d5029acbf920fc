using GameSparks.Core;

namespace DaldeRio.Networking
{
    /// <summary>
    /// A player of a GameSparks real-time session. ScriptData holds what the server's scripts
    /// attached to the player, such as "SelectedShip" and the "Stats" of the ship.
    /// </summary>
    public class GameSparksNetworkPlayer : NetworkPlayer
    {
        public GSData ScriptData { get; set; }

        public GameSparksNetworkPlayer(string _peerId, bool _isOurself, string _displayName, string _globalUserId, GSData _scriptData)
            : base(_peerId, _isOurself, _displayName)
        {
            GlobalUserId = _globalUserId;
            ScriptData = _scriptData ?? new GSData();
        }
    }
}
