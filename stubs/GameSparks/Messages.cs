// Stand-in for GameSparks.Api.Messages.ScriptMessage: a message pushed by the server's scripts; with no server nothing raises it.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public partial class ScriptMessage
    {
        /// <summary>Raised for each script message from the server; nothing raises it here.</summary>
        public static Action<ScriptMessage> Listener;

        public string ExtCode { get; private set; }
        public GSData Data { get; private set; }
    }
}
