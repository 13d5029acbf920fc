// Stand-in for Unity's UnityEngine.Resources: answers the assets given under a Resources path. There are no asset
// files here; ResourcesFolder (not a Unity API) lets the start or a test do the build's part and put an asset under
// its path. Nothing given: Load answers null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>The first asset given under exactly this path (no extension) that is of the type.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (KeyValuePair<string, Object> asset in ResourcesFolder.Assets)
            {
                if (asset.Key == path && asset.Value && systemTypeInstance.IsInstanceOfType(asset.Value)) return asset.Value;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>Every live object of the type, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in FrameLoop.FindObjects(typeof(T), true)) found.Add((T)o);
            return found.ToArray();
        }
    }

    /// <summary>
    /// Not a Unity API: the contents of the Resources folders, which Unity's build packs. Empty until the start or a
    /// test puts an asset in; emptied by FrameLoop.Reset.
    /// </summary>
    public static class ResourcesFolder
    {
        internal static readonly List<KeyValuePair<string, Object>> Assets = new List<KeyValuePair<string, Object>>();

        static ResourcesFolder()
        {
            FrameLoop.Resetting += Assets.Clear;
        }

        /// <summary>Puts the asset under its path inside a Resources folder, without extension ("WelbeVel/IAPInfo").</summary>
        public static void Put(string path, Object asset)
        {
            Assets.Add(new KeyValuePair<string, Object>(path, asset));
        }
    }
}
