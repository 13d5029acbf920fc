/*
 * Serializes UnityEngine.Vector3 values as JSON objects holding only x, y and z; it only writes,
 * so Json.NET reads Vector3 with its own default handling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace RenviLia.Json
{
    /// <summary>
    /// Writes a Vector3 as its three components, without the derived properties.
    /// </summary>
    public class Vector3Converter : JsonConverter
    {
        public Vector3Converter()
        { }

        /// <summary>
        /// Because this is false, Json.NET never calls ReadJson.
        /// </summary>
        public override bool CanRead { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Vector3) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Unnecessary because CanRead is false.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The cast holds because CanConvert accepts only Vector3.
            Vector3 vector = (Vector3)value;
            // For example, (1, 2, 3) is written as {"x":1,"y":2,"z":3}.
            JObject json = new JObject()
            {
                { "x", vector.x },
                { "y", vector.y },
                { "z", vector.z }
            };
            json.WriteTo(writer);
        }
    }
}
