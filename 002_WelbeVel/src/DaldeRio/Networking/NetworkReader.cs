/*
 * The message bytes are wrapped in a read-only MemoryStream and a UTF-8 BinaryReader, so each Read
 * call consumes the next bytes and values must be read in exactly the order NetworkWriter wrote
 * them. Reading past the end throws BinaryReader's EndOfStreamException. Inside an array, a type
 * code comes before each element, and ReadValue maps it back to the matching typed read.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace DaldeRio.Networking
{
    /// <summary>
    /// Reads a real-time message written by NetworkWriter, front to back. Data is the whole message;
    /// its first byte is the command code, which readers skip with ReadByte.
    /// </summary>
    public class NetworkReader
    {
        private readonly byte[] data;
        private readonly BinaryReader reader;

        public NetworkReader(byte[] buffer)
        {
            // A null buffer becomes an empty array, so Data is never null, and the first read on
            // it throws at the end of the stream.
            data = buffer ?? new byte[0];
            reader = new BinaryReader(new MemoryStream(data, false), Encoding.UTF8);
        }

        /// <summary>
        /// This is the whole buffer, command byte included, however far reading has gone.
        /// </summary>
        public byte[] Data
        {
            get { return data; }
        }

        public byte ReadByte()
        {
            return reader.ReadByte();
        }

        public bool ReadBoolean()
        {
            return reader.ReadBoolean();
        }

        public int ReadInt()
        {
            return reader.ReadInt32();
        }

        public long ReadLong()
        {
            return reader.ReadInt64();
        }

        public float ReadFloat()
        {
            return reader.ReadSingle();
        }

        public string ReadString()
        {
            // BinaryReader expects a 7-bit-encoded byte length followed by that many UTF-8 bytes.
            return reader.ReadString();
        }

        public Vector3 ReadVector3()
        {
            // Three 4-byte floats in the order x, y, z: 12 bytes in all.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            return new Vector3(x, y, z);
        }

        public Quaternion ReadQuaternion()
        {
            // Four floats with w last: 16 bytes.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            float w = reader.ReadSingle();
            return new Quaternion(x, y, z, w);
        }

        /// <summary>
        /// Reads an array written by NetworkWriter.WriteArray: a count, then each element after
        /// its type code.
        /// </summary>
        public object[] ReadArray()
        {
            // A negative count makes the allocation below throw OverflowException. For example, a
            // count of 2, then code Int with 4 bytes, then code Null gives {the int, null}.
            int count = reader.ReadInt32();
            object[] values = new object[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = ReadValue((NetworkWriter.ValueCode)reader.ReadByte());
            }
            return values;
        }

        private object ReadValue(NetworkWriter.ValueCode code)
        {
            switch (code)
            {
                // Null has no payload, so the next byte read is the following element's code.
                case NetworkWriter.ValueCode.Null: return null;
                case NetworkWriter.ValueCode.Byte: return ReadByte();
                case NetworkWriter.ValueCode.Bool: return ReadBoolean();
                case NetworkWriter.ValueCode.Int: return ReadInt();
                case NetworkWriter.ValueCode.Long: return ReadLong();
                case NetworkWriter.ValueCode.Float: return ReadFloat();
                case NetworkWriter.ValueCode.String: return ReadString();
                case NetworkWriter.ValueCode.Vector3: return ReadVector3();
                case NetworkWriter.ValueCode.Quaternion: return ReadQuaternion();
                // An unknown code has no known size, so there is no way to skip its bytes and the
                // read throws.
                default: throw new FormatException("NetworkReader: unknown value code " + (byte)code);
            }
        }
    }
}
