// Stand-in for Unity's UnityEngine.Resources.LoadAll: there are no asset files here, so it finds none.
namespace UnityEngine
{
    public static partial class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
    }
}
