/*
 * Routes real-time messages to handlers by opcode, either for the whole server or for one player
 * ID. Subscribing adds a delegate to a per-opcode MessageCallback, creating the dictionary entry
 * on first use. Broadcasting looks up the opcode and invokes every delegate combined into that
 * entry. Both registries are static, so all callers share them. Unsubscribing removes delegates
 * but never removes dictionary entries.
 */
using GameSparks.RT;
using System.Collections.Generic;

public partial class MessageHandler {

    static Dictionary<int, MessageCallback> subscribedMessageCallbacks = new Dictionary<int, MessageCallback>();
    static Dictionary<string, PlayerMessageCallback> subscribedPlayerMessageCallbacks = new Dictionary<string, PlayerMessageCallback>();


    public static void BroadcastServerMessage(int opcode, RTData data) {
        BroadcastMessage(opcode, data, subscribedMessageCallbacks);
    }
    public static void BroadcastPlayerMessage(int opcode, string playerID, RTData data) {
        PlayerMessageCallback callback = null;
        // A player ID with no subscriptions at all makes the message drop silently.
        if (subscribedPlayerMessageCallbacks.TryGetValue(playerID, out callback)) {
            BroadcastMessage(opcode, data, callback.Callbacks);
        }
    }




    static void BroadcastMessage(int opcode, RTData data, Dictionary<int, MessageCallback> dict) {
        MessageCallback callback = null;
        // An opcode nobody subscribed to is ignored rather than raising an error.
        if (dict.TryGetValue(opcode, out callback)) {
            callback.Send(data);
        }
    }


    public static void SubscribeToPlayerMessages(int opcode, string playerID, EventManager.GenericDelegate<RTData> callback) {
        PlayerMessageCallback call = null;
        if (!subscribedPlayerMessageCallbacks.TryGetValue(playerID, out call)) {
            call = new PlayerMessageCallback();
            subscribedPlayerMessageCallbacks.Add(playerID, call);
        }

        // Per-player maps have the same shape as the server map, so the same helper handles both.
        SetMessage(opcode, callback, call.Callbacks);
    }
    public static void UnsubscribeFromPlayerMessages(int opcode, string playerID, EventManager.GenericDelegate<RTData> callback) {
        PlayerMessageCallback player = null;
        if (subscribedPlayerMessageCallbacks.TryGetValue(playerID, out player)) {
            RemoveMessage(opcode, callback, player.Callbacks);
        }
    }


    public static void SubscribeToServerMessages(int opcode, EventManager.GenericDelegate<RTData> callback) {
        SetMessage(opcode, callback, subscribedMessageCallbacks);
    }
    public static void UnsubscribeFromServerMessages(int opcode, EventManager.GenericDelegate<RTData> callback) {
        RemoveMessage(opcode, callback, subscribedMessageCallbacks);
    }


    static void SetMessage(int opcode, EventManager.GenericDelegate<RTData> callback, Dictionary<int, MessageCallback> dict) {
        MessageCallback call = null;
        if (!dict.TryGetValue(opcode, out call)) {
            call = new MessageCallback();
            dict.Add(opcode, call);
        }

        // Adding the same delegate twice makes it run twice per message; each unsubscribe removes
        // one copy.
        call.Callbacks += callback;
    }
    static void RemoveMessage(int opcode, EventManager.GenericDelegate<RTData> callback, Dictionary<int, MessageCallback> dict) {
        MessageCallback call = null;
        if (dict.TryGetValue(opcode, out call)) {
            // The emptied MessageCallback stays in the dictionary, and its event becomes null once
            // its last delegate is gone.
            call.Callbacks -= callback;
        }
    }




    class MessageCallback {
        public event EventManager.GenericDelegate<RTData> Callbacks;

        public void Send(RTData data) {
            // This null check covers opcodes whose handlers were all unsubscribed.
            if (Callbacks != null) {
                Callbacks(data);
            }
        }
    }
    class PlayerMessageCallback {

        public Dictionary<int, MessageCallback> Callbacks = new Dictionary<int, MessageCallback>();
    }
}
