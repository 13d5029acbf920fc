// Part of the Unity stand-in (not a Unity API): the frame loop the start program and tests drive. It keeps the live
// objects and runs Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnDisable/OnDestroy, coroutines, Invoke timers,
// end-of-frame destroys and scene loads, and advances Time. Like Unity's main thread, the thread that steps it has a
// SynchronizationContext, whose posted callbacks run in the next frame after Update.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static partial class FrameLoop
    {
        internal const int DontDestroyOnLoadScene = -1;

        /// <summary>Handle of the scene new root objects join (kept by SceneManager).</summary>
        internal static int ActiveSceneHandle = 1;

        private sealed class InvokeTimer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float at;
            internal float rate;
            internal bool cancelled;
        }

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> endOfFrame = new List<Action>();
        private static readonly MainThreadContext mainThread = new MainThreadContext();

        /// <summary>Queues what is posted to the main thread (await continuations, TaskScheduler.FromCurrentSynchronizationContext).</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly List<KeyValuePair<SendOrPostCallback, object>> posted = new List<KeyValuePair<SendOrPostCallback, object>>();

            /// <summary>
            /// Send is not overridden, so the base SynchronizationContext runs the callback at once
            /// on the calling thread. Unity's context instead has the main thread run work sent
            /// from another thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                lock (posted) posted.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            internal void RunPosted()
            {
                KeyValuePair<SendOrPostCallback, object>[] callbacks;
                lock (posted) { callbacks = posted.ToArray(); posted.Clear(); }
                foreach (var c in callbacks) c.Key(c.Value);
            }

            internal void Clear()
            {
                lock (posted) posted.Clear();
            }
        }

        /// <summary>Raised each frame after Update, coroutines and Invoke timers, before LateUpdate (for other stand-ins, e.g. tweens).</summary>
        internal static event Action Ticked;

        /// <summary>Raised by Reset before objects are destroyed (for other stand-ins to clear their state).</summary>
        internal static event Action Resetting;

        /// <summary>True once Application.Quit has been called (until Reset).</summary>
        public static bool QuitRequested { get; private set; }

        // ---- Driving ----

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale for game time).</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            SynchronizationContext.SetSynchronizationContext(mainThread);
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            // Real time is not measured. realtimeSinceStartup and the unscaled values advance by
            // exactly the given deltaTime, whereas in Unity they follow the wall clock.
            Time.realtimeSinceStartup += deltaTime;
            // deltaTime is not clamped to Time.maximumDeltaTime as it is in Unity, so a step of 2
            // seconds at timeScale 1 advances Time.time by the full 2 seconds.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            RunStarts();

            int fixedSteps = 0;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1E-5f && Time.fixedDeltaTime > 0f)
            {
                // After 50 fixed steps in one frame, the remaining steps are dropped and fixedTime
                // jumps to time. For example, with fixedDeltaTime 0.02 and a 2-second step, only
                // 50 of the 100 due FixedUpdates run.
                if (++fixedSteps > 50)
                {
                    Time.fixedTime = Time.time;
                    break;
                }
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                ResumeCoroutines(typeof(WaitForFixedUpdate));
                Time.inFixedTimeStep = false;
            }

            CallAll("Update");
            mainThread.RunPosted();
            ResumeCoroutines(null);
            RunInvokes();
            Ticked?.Invoke();
            CallAll("LateUpdate");
            ResumeCoroutines(typeof(WaitForEndOfFrame));
            RunDestroys();

            Action[] actions = endOfFrame.ToArray();
            endOfFrame.Clear();
            foreach (Action a in actions) a();
            behaviours.RemoveAll(b => b.m_Destroyed);
            gameObjects.RemoveAll(g => g.m_Destroyed);
            coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Run(int frames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>Steps until done() is true (checked before each frame) or maxFrames have run; answers done().</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Step(deltaTime);
            return done();
        }

        /// <summary>Destroys every object, clears the loop's state and events, and resets Time.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            DestroyAll();
            gameObjects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            endOfFrame.Clear();
            mainThread.Clear();
            ActiveSceneHandle = 1;
            QuitRequested = false;
            Time.Reset();
            InputSimulation.Clear();
        }

        /// <summary>Tells every script the application was paused or resumed (OnApplicationPause).</summary>
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Tells every script the application gained or lost focus (OnApplicationFocus).</summary>
        public static void ApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

        /// <summary>
        /// OnApplicationQuit to every script, then, as Unity does on quitting, OnDisable to every script and every
        /// object destroyed (OnDestroy); other stand-ins (the sign-in) still hold meanwhile.
        /// </summary>
        internal static void ApplicationQuit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Broadcast("OnApplicationQuit", null);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed) Disable(mb);
            }
            DestroyAll();
        }

        /// <summary>Destroys every object; all stay reachable until OnDestroy has run on each (as for one object).</summary>
        private static void DestroyAll()
        {
            // OnDestroy handlers may create objects (a singleton's Instance); later passes destroy those too.
            for (int pass = 0; pass < 4 && gameObjects.Exists(g => !g.m_Destroyed); pass++)
            {
                List<Object> gone = new List<Object>();
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyGameObject(go, gone);
                }
                foreach (Object o in gone) o.m_Destroyed = true;
            }
        }

        /// <summary>Runs the action at the end of the current frame (after destroys).</summary>
        internal static void AtEndOfFrame(Action action) { endOfFrame.Add(action); }

        private static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Awoken) Messages.Send(mb, message, arg);
            }
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Messages.Send(mb, message);
            }
        }

        private static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] queued = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in queued)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Started || mb.m_Destroyed) continue;
                    if (!mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    Messages.Send(mb, "Start");
                }
            }
        }

        // ---- Objects ----

        internal static void Register(GameObject go) { gameObjects.Add(go); }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.m_Destroyed) yield return go;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        /// <summary>Root objects of a scene, in order.</summary>
        internal static List<GameObject> Roots(int sceneHandle)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in LiveGameObjects())
            {
                if (go.transform.m_Parent == null && go.m_SceneHandle == sceneHandle) roots.Add(go);
            }
            return roots;
        }

        internal static int RootIndex(GameObject go) { return Roots(go.m_SceneHandle).IndexOf(go); }

        internal static void SetRootIndex(GameObject go, int index)
        {
            List<GameObject> roots = Roots(go.m_SceneHandle);
            roots.Remove(go);
            gameObjects.Remove(go);
            if (index >= roots.Count) gameObjects.Add(go);
            else gameObjects.Insert(gameObjects.IndexOf(roots[Math.Max(0, index)]), go);
        }

        /// <summary>Applies a change to the object's activity or parent and sends OnEnable/Awake or OnDisable where it changed.</summary>
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            List<KeyValuePair<GameObject, bool>> before = new List<KeyValuePair<GameObject, bool>>();
            foreach (Component c in GameObject.Walk(go.transform, true))
            {
                if (c is Transform) before.Add(new KeyValuePair<GameObject, bool>(c.m_GameObject, c.m_GameObject.activeInHierarchy));
            }
            change();
            foreach (KeyValuePair<GameObject, bool> e in before)
            {
                if (!e.Value || e.Key.activeInHierarchy) continue;
                foreach (Component c in e.Key.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        StopCoroutines(mb, co => true);
                    }
                }
            }
            foreach (KeyValuePair<GameObject, bool> e in before)
            {
                if (e.Value || !e.Key.activeInHierarchy) continue;
                foreach (Component c in e.Key.m_Components.ToArray()) Activate(c);
            }
        }

        /// <summary>Awake (once) and OnEnable for a component of an active object; queues its Start.</summary>
        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Messages.Send(mb, "OnEnable");
            }
            if (!mb.m_Started && !mb.m_StartQueued)
            {
                mb.m_StartQueued = true;
                startQueue.Add(mb);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Messages.Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy || !mb.m_Awoken) return;
            if (mb.m_Enabled) Activate(mb);
            else Disable(mb);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = destroyQueue.Count - 1; i >= 0; i--)
                {
                    if (destroyQueue[i].Value > Time.time) continue;
                    due.Insert(0, destroyQueue[i].Key);
                    destroyQueue.RemoveAt(i);
                }
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy, children with their parent; then the object == null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                // Every component of the tree stays reachable until OnDestroy has run on each, as in Unity.
                List<Object> gone = new List<Object>();
                DestroyGameObject(go, gone);
                foreach (Object o in gone) o.m_Destroyed = true;
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            if (obj is ScriptableObject)
            {
                Messages.Send(obj, "OnDisable");
                Messages.Send(obj, "OnDestroy");
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject go, List<Object> gone)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) Disable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyGameObject(child.gameObject, gone);
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c, gone);
            gone.Add(go);
        }

        /// <summary>Sends OnDestroy; the component is marked destroyed at once, or added to gone to be marked later.</summary>
        private static void DestroyComponent(Component c, List<Object> gone = null)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
                if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
            }
            if (gone != null) gone.Add(c);
            else c.m_Destroyed = true;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.m_Owner == (object)owner && !co.m_Done && which(co)) co.m_Done = true;
            }
        }

        /// <summary>Resumes the coroutines waiting on the given kind of yield (null: the per-frame ones after Update).</summary>
        private static void ResumeCoroutines(Type phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                object w = co.m_Waiting;
                if (phase == typeof(WaitForEndOfFrame))
                {
                    if (w is WaitForEndOfFrame) Advance(co);
                    continue;
                }
                if (phase == typeof(WaitForFixedUpdate))
                {
                    if (w is WaitForFixedUpdate && Time.fixedTime > co.m_ResumeAt) Advance(co);
                    continue;
                }
                if (w is WaitForEndOfFrame || w is WaitForFixedUpdate || Time.frameCount <= co.m_YieldFrame) continue;
                if (w is WaitForSeconds && Time.time < co.m_ResumeAt) continue;
                if (w is Coroutine other && !other.m_Done) continue;
                if (w is AsyncOperation op && !op.isDone) continue;
                Advance(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    return;
                }
                System.Collections.IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is System.Collections.IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Waiting = y;
                co.m_YieldFrame = Time.frameCount;
                if (y is WaitForSeconds wait) co.m_ResumeAt = Time.time + wait.m_Seconds;
                else if (y is WaitForFixedUpdate) co.m_ResumeAt = Time.fixedTime;
                return;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (Messages.Find(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeTimer { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeTimer t in invokes)
            {
                if (t.owner == (object)owner && (method == null || t.method == method)) t.cancelled = true;
            }
            invokes.RemoveAll(t => t.cancelled);
        }

        private static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (t.cancelled) continue;
                if (t.owner.m_Destroyed)
                {
                    t.cancelled = true;
                    continue;
                }
                if (t.at > Time.time) continue;
                if (t.rate > 0f) t.at += t.rate;
                else t.cancelled = true;
                Messages.Send(t.owner, t.method);
            }
            invokes.RemoveAll(t => t.cancelled);
        }
    }
}
