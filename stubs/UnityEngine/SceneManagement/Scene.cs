// Stand-in for Unity's UnityEngine.SceneManagement.Scene and LoadSceneMode: a handle to a scene SceneManager recorded.
namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        internal int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        /// <summary>The name it was loaded by (empty when loaded by build index).</summary>
        public string name { get { return SceneManager.Record(m_Handle)?.name ?? string.Empty; } }

        /// <summary>The build index it was loaded by (-1 when loaded by name: there are no build settings here).</summary>
        public int buildIndex { get { return SceneManager.Record(m_Handle)?.buildIndex ?? -1; } }

        public bool isLoaded { get { return SceneManager.Record(m_Handle)?.loaded ?? false; } }

        public bool IsValid() { return SceneManager.Record(m_Handle) != null; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
