using GameSparks.Api.Messages;
using GameSparks.Core;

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
            return new GameSparksNetworkPlayer(peerId, isOurself, name, globalUserId, new GSData());
        }

        protected override void OpenSession()
        {
            GameSparksRTUnity.Instance.Connect();
            base.OpenSession();
        }
    }
}
