// Stand-in for Unity's UnityEngine.Resources.LoadAll: the assets given (ResourcesFolder) at the path or in the folder it names.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        /// <summary>The assets of the type under the path itself or anywhere in the folder it names ("" is every Resources folder).</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/') + "/";
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object> asset in ResourcesFolder.Assets)
            {
                bool under = path.Length == 0 || asset.Key == path || asset.Key.StartsWith(folder, System.StringComparison.Ordinal);
                if (under && asset.Value is T t && t) found.Add(t);
            }
            return found.ToArray();
        }
    }
}
