/*
 * Json.NET converters that write Unity Bounds and Color values as small JSON objects, and that
 * read and write generic dictionaries as arrays of key/value entries. The Bounds and Color
 * converters only write. Because their CanRead is false, Json.NET reads those types with its
 * default handling and never calls their ReadJson.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RenviLia.Json
{
    public class BoundsConverter : JsonConverter
    {
        public BoundsConverter()
        { }

        public override bool CanRead { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Bounds) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Unnecessary because CanRead is false.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A fresh serializer is used so that only Vector3Converter applies to the two vectors.
            // Converters and settings on the outer serializer are not passed on.
            JsonSerializer vectorSerializer = new JsonSerializer();
            vectorSerializer.Converters.Add(new Vector3Converter());

            Bounds bounds = (Bounds)value;
            // The box is written as its center plus its extents, which are half its size. A Bounds
            // with center (0,0,0) and size (2,4,6) writes extents (1,2,3).
            JObject json = new JObject()
            {
                { "center", JToken.FromObject(bounds.center, vectorSerializer) },
                { "extents", JToken.FromObject(bounds.extents, vectorSerializer) },
            };
            json.WriteTo(writer);
        }
    }

    public class ColorConverter : JsonConverter
    {
        public ColorConverter()
        { }

        public override bool CanRead { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Color) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Unnecessary because CanRead is false.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Color color = (Color)value;
            // Each channel is written as its float, so Color.red becomes
            // {"r":1,"g":0,"b":0,"a":1}.
            JObject json = new JObject()
            {
                { "r", color.r },
                { "g", color.g },
                { "b", color.b },
                { "a", color.a }
            };
            json.WriteTo(writer);
        }
    }

    // https://stackoverflow.com/questions/22457302/serialize-dictionary-using-json-net-using-custom-converter
    // Json.NET doesn't natively support serializing IDictionary<,> but it DOES convert it to
    // a JSON array containing keys and values when serializing an IDictionary object!
    // so we override the creation process, and serialization process to accomplish that.
    public class DictionaryConverter : JsonConverter
    {
        public DictionaryConverter()
        { }

        public override bool CanConvert(Type objectType)
        {
            // Non-generic types are rejected first because GetGenericTypeDefinition throws on
            // them.
            if (!objectType.IsGenericType)
            {
                return false;
            }

            var genericType = objectType.GetGenericTypeDefinition();

            // Only an exact Dictionary<,> or IDictionary<,> matches. Other dictionary types, such
            // as SortedDictionary<,>, are left to Json.NET's default handling.
            return genericType == typeof(Dictionary<,>) ||
                genericType == typeof(IDictionary<,>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // type is IDictionary<K,V> or Dictionary<K,V>
            var dictionaryType = objectType.IsInterface
                ? typeof(Dictionary<,>).MakeGenericType(objectType.GetGenericArguments())
                : objectType;
            // An interface cannot be instantiated, so IDictionary<K,V> is built as a
            // Dictionary<K,V> with the same type arguments. It is filled through the non-generic
            // IDictionary, so keys and values can be added as plain objects.
            var dictionary = Activator.CreateInstance(dictionaryType) as IDictionary;

            var containedType = objectType.GetGenericArguments();
            // The input must be a JSON array whose elements are objects carrying Key and Value,
            // which is the shape WriteJson produces. Each part is converted with the caller's
            // serializer, so nested converters still apply.
            var array = JArray.Load(reader);

            foreach (JObject item in array)
            {
                object keyObject = item["Key"].ToObject(containedType[0], serializer);

                // A repeated key keeps its first value. For example,
                // [{"Key":1,"Value":"a"},{"Key":1,"Value":"b"}] yields {1:"a"}, and the second
                // pair is logged as a warning rather than thrown.
                if (!dictionary.Contains(keyObject))
                {
                    dictionary.Add(keyObject, item["Value"].ToObject(containedType[1], serializer));
                }
                else
                {
                    Debug.LogWarningFormat("Ignore pair with repeat key: {0}", item.ToString(Formatting.None));
                }
            }

            return dictionary;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Handing over a plain sequence hides the dictionary, so the entries are written as a
            // JSON array of Key/Value pairs instead of a JSON object. This lets non-string keys
            // round-trip through ReadJson.
            serializer.Serialize(writer, (value as IDictionary).Cast<object>());
        }
    }
}
