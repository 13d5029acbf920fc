// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: there are no scene files, so a load records the scene
// asked for, finishes on the FrameLoop (honouring allowSceneActivation) and raises the events; a Single load destroys
// the objects of earlier scenes except DontDestroyOnLoad ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        internal sealed class SceneRecord
        {
            internal int handle;
            internal string name;
            internal int buildIndex;
            internal bool loaded;
        }

        private sealed class Request
        {
            internal AsyncOperation op;
            internal string name;
            internal int buildIndex;
            internal LoadSceneMode mode;
        }

        private static readonly Dictionary<int, SceneRecord> records = new Dictionary<int, SceneRecord>();
        private static readonly List<SceneRecord> loaded = new List<SceneRecord>();
        private static readonly List<Request> pending = new List<Request>();
        private static readonly List<string> requested = new List<string>();
        private static int nextHandle;
        private static bool processing;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            FrameLoop.Resetting += Clear;
            Clear();
        }

        /// <summary>Not a Unity API: every scene asked for to load, in order (the name, or the build index as text).</summary>
        public static IReadOnlyList<string> Requested { get { return requested; } }

        private static void Clear()
        {
            records.Clear();
            loaded.Clear();
            pending.Clear();
            requested.Clear();
            sceneLoaded = null;
            activeSceneChanged = null;
            processing = false;
            // The scene the program starts in (FrameLoop.ActiveSceneHandle 1): not loaded from a file, so unnamed.
            SceneRecord start = new SceneRecord { handle = 1, name = string.Empty, buildIndex = -1, loaded = true };
            records[1] = start;
            loaded.Add(start);
            nextHandle = 2;
        }

        internal static SceneRecord Record(int handle)
        {
            return records.TryGetValue(handle, out SceneRecord r) ? r : null;
        }

        public static Scene GetActiveScene() { return new Scene(FrameLoop.ActiveSceneHandle); }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneRecord r in loaded)
            {
                if (r.name == name) return new Scene(r.handle);
            }
            return new Scene(0);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneRecord r = Record(scene.m_Handle);
            if (r == null || !r.loaded) return false;
            Scene old = GetActiveScene();
            FrameLoop.ActiveSceneHandle = r.handle;
            if (old.m_Handle != r.handle) activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Any name is accepted and later loaded as an empty scene; Unity instead logs an error
            // and returns null for a scene that is not in the build settings.
            return Enqueue(new Request { op = new AsyncOperation(), name = sceneName, buildIndex = -1, mode = mode }, sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Enqueue(new Request { op = new AsyncOperation(), name = string.Empty, buildIndex = sceneBuildIndex, mode = mode }, sceneBuildIndex.ToString());
        }

        private static AsyncOperation Enqueue(Request request, string asked)
        {
            requested.Add(asked);
            pending.Add(request);
            if (!processing)
            {
                processing = true;
                FrameLoop.AtEndOfFrame(Process);
            }
            return request.op;
        }

        /// <summary>Unloads a loaded scene at the end of the frame, destroying its objects; null if it isn't loaded.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneRecord r = Record(GetSceneByName(sceneName).m_Handle);
            if (r == null || loaded.Count < 2) return null;
            AsyncOperation op = new AsyncOperation();
            FrameLoop.AtEndOfFrame(() =>
            {
                Unload(r);
                op.Complete();
            });
            return op;
        }

        /// <summary>Runs at the end of frames while loads are pending: they reach 0.9, then finish in order once allowed.</summary>
        private static void Process()
        {
            while (pending.Count > 0)
            {
                Request next = pending[0];
                if (next.op.progress < 0.9f || !next.op.allowSceneActivation)
                {
                    // Every queued load jumps straight to 0.9 in one step, where Unity's progress
                    // grows gradually while the scene data loads; while allowSceneActivation is
                    // off, a load stays at 0.9, as in Unity.
                    foreach (Request r in pending) r.op.progress = 0.9f;
                    break;
                }
                pending.RemoveAt(0);
                Activate(next);
            }
            if (pending.Count > 0) FrameLoop.AtEndOfFrame(Process);
            else processing = false;
        }

        private static void Activate(Request request)
        {
            if (request.mode == LoadSceneMode.Single)
            {
                foreach (SceneRecord r in loaded.ToArray()) Unload(r);
            }
            SceneRecord scene = new SceneRecord { handle = nextHandle++, name = request.name, buildIndex = request.buildIndex, loaded = true };
            records[scene.handle] = scene;
            loaded.Add(scene);
            if (request.mode == LoadSceneMode.Single) SetActiveScene(new Scene(scene.handle));
            sceneLoaded?.Invoke(new Scene(scene.handle), request.mode);
            request.op.Complete();
        }

        /// <summary>
        /// Unity raises sceneUnloaded when a scene is unloaded; this stub has no such event, so no
        /// listener is told.
        /// </summary>
        private static void Unload(SceneRecord r)
        {
            foreach (GameObject go in FrameLoop.Roots(r.handle)) FrameLoop.DestroyNow(go);
            r.loaded = false;
            loaded.Remove(r);
            if (FrameLoop.ActiveSceneHandle == r.handle && loaded.Count > 0) FrameLoop.ActiveSceneHandle = loaded[0].handle;
        }
    }
}
