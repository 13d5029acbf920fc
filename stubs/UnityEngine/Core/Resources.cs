// Stand-in for Unity's UnityEngine.Resources: there are no asset files here, so Load answers null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static Object Load(string path) { return null; }
        public static Object Load(string path, Type systemTypeInstance) { return null; }
        public static T Load<T>(string path) where T : Object { return null; }

        /// <summary>Every live object of the type, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in FrameLoop.FindObjects(typeof(T), true)) found.Add((T)o);
            return found.ToArray();
        }
    }
}
