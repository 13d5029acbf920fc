using GameSparks.Api.Messages;
using GameSparks.Core;
using WelbeVel.NetworkHub;

namespace DaldeRio.Networking
{
    /// <summary>
    /// The transport over a GameSparks real-time session. Opening a match connects the session;
    /// script messages pushed by the server go to NetworkEvents.
    /// </summary>
    public class GameSparksNetworkTransport : LocalSessionTransport
    {
        public static GameSparksNetworkTransport Realtime()
        {
            return new GameSparksNetworkTransport();
        }

        public override void Init(ITransportListener listener)
        {
            base.Init(listener);

            ScriptMessage.Listener -= NetworkEvents.ScriptMessageReceived;
            ScriptMessage.Listener += NetworkEvents.ScriptMessageReceived;
        }

        protected override NetworkPlayer CreatePlayer(string peerId, bool isOurself, string name, string globalUserId)
        {
            // The server gives each player the Stats of its ship; none are kept here, so the game's
            // own fallbacks apply.
            return new GameSparksNetworkPlayer(peerId, isOurself, name, globalUserId, new GSRequestData().AddObject("Stats", new GSData()));
        }

        protected override void OpenSession()
        {
            GameSparksRTUnity.Instance.Connect();
            // The local player's SelectedShip is the ship its account has equipped as the match opens.
            ((GSRequestData)((GameSparksNetworkPlayer)GetSelf()).ScriptData).AddNumber("SelectedShip", NetworkAccount.Instance.CurrentShip);
            base.OpenSession();
        }
    }
}
