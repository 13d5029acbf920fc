// Stand-in for GameSparks.RT.RTData, RTPacket and GameSparksRT: real-time payloads keyed by index, the packets a session receives, and the delivery intents of a send.
using System.Collections.Generic;
using System.IO;

namespace GameSparks.RT
{
    /// <summary>Values keyed by a small index, as a real-time message carries them.</summary>
    public partial class RTData
    {
        private readonly Dictionary<uint, object> values = new Dictionary<uint, object>();

        public RTData SetInt(uint index, long value)
        {
            values[index] = value;
            return this;
        }

        public RTData SetFloat(uint index, float value)
        {
            values[index] = value;
            return this;
        }

        public RTData SetString(uint index, string value)
        {
            values[index] = value;
            return this;
        }

        public int? GetInt(uint index)
        {
            object value;
            if (values.TryGetValue(index, out value))
            {
                if (value is long l) return (int)l;
                if (value is float f) return (int)f;
            }
            return null;
        }

        public float? GetFloat(uint index)
        {
            object value;
            if (values.TryGetValue(index, out value))
            {
                if (value is float f) return f;
                if (value is long l) return l;
            }
            return null;
        }

        public string GetString(uint index)
        {
            object value;
            return values.TryGetValue(index, out value) ? value as string : null;
        }

        /// <summary>The values held, by index, for the server stand-in to pass on.</summary>
        internal IEnumerable<KeyValuePair<uint, object>> Values
        {
            get { return values; }
        }

        internal RTData Set(uint index, object value)
        {
            values[index] = value;
            return this;
        }
    }

    /// <summary>A packet a session receives: a message's op code, the peer it came from (0: the server) and its values or bytes.</summary>
    public partial class RTPacket
    {
        internal RTPacket(int opCode, int sender, RTData data, byte[] bytes)
        {
            OpCode = opCode;
            Sender = sender;
            Data = data;
            if (bytes != null)
            {
                Stream = new MemoryStream(bytes, false);
                StreamLength = bytes.Length;
            }
        }

        public int OpCode { get; private set; }
        public int Sender { get; private set; }

        /// <summary>The values sent with SendData; null for bytes sent with SendBytes.</summary>
        public RTData Data { get; private set; }

        /// <summary>The bytes sent with SendBytes; null for values.</summary>
        public Stream Stream { get; private set; }
        public int StreamLength { get; private set; }
    }

    public static partial class GameSparksRT
    {
        public enum DeliveryIntent
        {
            RELIABLE,
            UNRELIABLE
        }
    }
}
