using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;

namespace WelbeVel.Serialize
{
    /// <summary>
    /// Turns save data into strings and back, as XML or as JSON; XmlSerializer can't write a
    /// dictionary, so dictionaries are written as data-contract XML. Reading never throws: an empty or
    /// unreadable string gives default(T), so callers can fall back with ??.
    /// </summary>
    public static class SerializeToString
    {
        /// <summary>
        /// XML of the value, written for its declared type T. Gives an empty string when the value
        /// is null or XML cannot hold it.
        /// </summary>
        public static string XmlSerializeToString<T>(this T objectInstance)
        {
            if (objectInstance == null)
            {
                return string.Empty;
            }

            try
            {
                using (StringWriter writer = new StringWriter())
                {
                    if (objectInstance is IDictionary)
                    {
                        using (XmlWriter xml = XmlWriter.Create(writer))
                        {
                            new DataContractSerializer(typeof(T)).WriteObject(xml, objectInstance);
                        }
                    }
                    else
                    {
                        new XmlSerializer(typeof(T)).Serialize(writer, objectInstance);
                    }
                    return writer.ToString();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("XmlSerializeToString failed for " + typeof(T) + ": " + e.Message);
                return string.Empty;
            }
        }

        public static T XmlDeserializeFromString<T>(this string objectData)
        {
            if (string.IsNullOrEmpty(objectData))
            {
                return default(T);
            }

            try
            {
                using (StringReader reader = new StringReader(objectData))
                {
                    if (typeof(IDictionary).IsAssignableFrom(typeof(T)))
                    {
                        using (XmlReader xml = XmlReader.Create(reader))
                        {
                            return (T)new DataContractSerializer(typeof(T)).ReadObject(xml);
                        }
                    }
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// JSON of the value. typeNameHandling decides where type names are written, so that
        /// derived classes in lists come back as themselves.
        /// </summary>
        public static string JsonSerializeToString(this object objectInstance, TypeNameHandling typeNameHandling = TypeNameHandling.None)
        {
            try
            {
                return JsonConvert.SerializeObject(objectInstance, Settings(typeNameHandling));
            }
            catch (Exception e)
            {
                Debug.LogError("JsonSerializeToString failed: " + e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads JSON written by JsonSerializeToString; pass the same typeNameHandling.
        /// </summary>
        public static T JsonDeserializeFromString<T>(this string objectData, TypeNameHandling typeNameHandling = TypeNameHandling.None)
        {
            if (string.IsNullOrEmpty(objectData))
            {
                return default(T);
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(objectData, Settings(typeNameHandling));
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        private static JsonSerializerSettings Settings(TypeNameHandling typeNameHandling)
        {
            return new JsonSerializerSettings { TypeNameHandling = typeNameHandling };
        }
    }
}
