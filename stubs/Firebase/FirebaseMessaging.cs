// Stand-in for Firebase's Firebase.Messaging (FirebaseMessaging, MessageReceivedEventArgs, FirebaseMessage): no push service, so nothing is raised.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public partial class FirebaseMessage
    {
        public FirebaseMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; private set; }
    }

    public sealed partial class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public static partial class FirebaseMessaging
    {
        /// <summary>Raised for a push message; no push service exists here, so it never is.</summary>
#pragma warning disable 0067
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
#pragma warning restore 0067
    }
}
