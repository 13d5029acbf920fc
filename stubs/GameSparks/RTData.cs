// Stand-in for GameSparks.RT.RTData and RTPacket: real-time payloads keyed by index; with no session none arrive from peers.
using System.Collections.Generic;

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
    }

    /// <summary>A received real-time packet; no session delivers one here.</summary>
    public partial class RTPacket
    {
    }
}
