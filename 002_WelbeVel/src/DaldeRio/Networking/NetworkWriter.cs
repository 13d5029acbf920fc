using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace DaldeRio.Networking
{
    /// <summary>
    /// Builds a real-time message: little-endian numbers, strings with a length prefix, vectors as
    /// their floats. NetworkReader reads the bytes back in the same order.
    /// </summary>
    public class NetworkWriter
    {
        /// <summary>
        /// The type code written before each element of an array.
        /// </summary>
        public enum ValueCode : byte
        {
            Null,
            Byte,
            Bool,
            Int,
            Long,
            Float,
            String,
            Vector3,
            Quaternion
        }

        private readonly MemoryStream stream;
        private readonly BinaryWriter writer;

        /// <summary>
        /// capacity is the starting size of the buffer; it grows as needed.
        /// </summary>
        public NetworkWriter(int capacity)
        {
            stream = new MemoryStream(Math.Max(0, capacity));
            writer = new BinaryWriter(stream, Encoding.UTF8);
        }

        public void Write(byte value)
        {
            writer.Write(value);
        }

        public void Write(bool value)
        {
            writer.Write(value);
        }

        public void Write(int value)
        {
            writer.Write(value);
        }

        public void Write(long value)
        {
            writer.Write(value);
        }

        public void Write(float value)
        {
            writer.Write(value);
        }

        public void Write(string value)
        {
            writer.Write(value ?? string.Empty);
        }

        public void Write(Vector3 value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
        }

        public void Write(Quaternion value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
            writer.Write(value.w);
        }

        /// <summary>
        /// Writes the count, then each element after its type code. Enums go as their int value.
        /// </summary>
        public void WriteArray(object[] values)
        {
            if (values == null)
                values = new object[0];

            writer.Write(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                WriteValue(values[i]);
            }
        }

        private void WriteValue(object value)
        {
            if (value == null) { writer.Write((byte)ValueCode.Null); return; }
            if (value is byte b) { writer.Write((byte)ValueCode.Byte); Write(b); return; }
            if (value is bool bo) { writer.Write((byte)ValueCode.Bool); Write(bo); return; }
            if (value is int i) { writer.Write((byte)ValueCode.Int); Write(i); return; }
            if (value is Enum e) { writer.Write((byte)ValueCode.Int); Write(Convert.ToInt32(e)); return; }
            if (value is long l) { writer.Write((byte)ValueCode.Long); Write(l); return; }
            if (value is float f) { writer.Write((byte)ValueCode.Float); Write(f); return; }
            if (value is double d) { writer.Write((byte)ValueCode.Float); Write((float)d); return; }
            if (value is string s) { writer.Write((byte)ValueCode.String); Write(s); return; }
            if (value is Vector3 v) { writer.Write((byte)ValueCode.Vector3); Write(v); return; }
            if (value is Quaternion q) { writer.Write((byte)ValueCode.Quaternion); Write(q); return; }
            throw new ArgumentException("NetworkWriter: cannot write a " + value.GetType().Name);
        }

        /// <summary>
        /// The bytes written so far.
        /// </summary>
        public byte[] ToArray()
        {
            writer.Flush();
            return stream.ToArray();
        }
    }
}
