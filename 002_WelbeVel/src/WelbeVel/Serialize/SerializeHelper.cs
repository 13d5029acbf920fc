using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace WelbeVel.Serialize
{
    /// <summary>
    /// Binary save data: whole objects to bytes and back (BinaryFormatter), and the field copying
    /// that ISerializable save classes do in GetObjectData and their serialization constructor.
    /// </summary>
    public static class SerializeHelper
    {
        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static object ByteArrayToObject(byte[] arrBytes)
        {
            if (arrBytes == null || arrBytes.Length == 0)
            {
                return null;
            }

            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream(arrBytes))
            {
                return formatter.Deserialize(stream);
            }
        }

        public static T ByteArrayToObject<T>(byte[] arrBytes)
        {
            return (T)ByteArrayToObject(arrBytes);
        }

        /// <summary>
        /// Writes every serialized field of obj into info under the field's name.
        /// </summary>
        public static void SerializeObject(SerializationInfo info, object obj)
        {
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                info.AddValue(field.Name, field.GetValue(obj), field.FieldType);
            }
        }

        /// <summary>
        /// Reads back the fields info holds. Fields missing from older data keep the value the
        /// object was constructed with.
        /// </summary>
        public static void DeserializeObject(SerializationInfo info, object obj)
        {
            HashSet<string> names = new HashSet<string>();
            SerializationInfoEnumerator entries = info.GetEnumerator();
            while (entries.MoveNext())
            {
                names.Add(entries.Name);
            }

            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                if (names.Contains(field.Name))
                {
                    field.SetValue(obj, info.GetValue(field.Name, field.FieldType));
                }
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsNotSerialized)
                {
                    yield return field;
                }
            }
        }
    }
}
