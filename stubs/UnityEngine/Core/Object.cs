// Stand-in for Unity's UnityEngine.Object: base of engine objects; a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        private static int nextInstanceId;

        private string m_Name = string.Empty;
        private int m_InstanceId = ++nextInstanceId;

        /// <summary>Set once the object has been destroyed; such an object == null.</summary>
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public int GetInstanceID() { return m_InstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return m_InstanceId; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        private static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
            {
                return Cloner.CloneTree(go, parent, worldSpace, position, rotation);
            }
            if (original is Component component)
            {
                GameObject copy = Cloner.CloneTree(component.gameObject, parent, worldSpace, position, rotation);
                int index = component.gameObject.m_Components.IndexOf(component);
                return copy.m_Components[index];
            }
            // MemberwiseClone makes a shallow copy, so list, array and other reference-type fields
            // of the clone share their contents with the original; Unity's Instantiate makes its
            // own copy of an object's serialized fields instead.
            Object clone = (Object)original.MemberwiseClone();
            clone.m_InstanceId = ++nextInstanceId;
            clone.m_Name = original.m_Name + "(Clone)";
            if (clone is ScriptableObject) Messages.Send(clone, "Awake");
            return clone;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Destroys at the end of the frame once t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            FrameLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { FrameLoop.DestroyNow(obj); }

        /// <summary>Keeps the root object across Single scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_SceneHandle = FrameLoop.DontDestroyOnLoadScene;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FrameLoop.FindObjects(type, false)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in FrameLoop.FindObjects(typeof(T), false)) found.Add((T)o);
            return found.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(FrameLoop.FindObjects(type, false)).ToArray();
        }
    }
}
