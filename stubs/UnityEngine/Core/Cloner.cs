// Part of the Unity stand-in (no Unity counterpart): Instantiate's copy of an object tree. Like Unity's serializer it
// copies the serialized fields (public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type;
// stand-in engine components keep all their fields but [NonSerialized] ones, such as a UnityEvent's listeners added in code);
// references to objects inside the copied tree point at their copies, others stay as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies an object tree for Instantiate in two passes. CopyObjects first builds the new
    /// GameObjects, transforms and empty components, and records each original against its copy in
    /// a map keyed by reference. Only after that does CopyFields fill in each copied component's
    /// fields, so that references to anything in the tree can be redirected to its copy through the
    /// map. The root copy is made inactive and is placed under its parent and at its position only
    /// after every field is set. It is set active last, and only if the original was active itself.
    /// FillDefaults is separate from cloning: it replaces null serialized fields of a fresh object
    /// with empty or new values.
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneTree(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyObjects(original, null, map, true);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component src)
                {
                    Component dst = (Component)pair.Value;
                    CopyFields(src, dst, src.GetType(), map, 0);
                    if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
                }
            }
            Transform t = root.transform;
            if (position.HasValue)
            {
                t.SetParent(parent, false);
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null)
            {
                if (worldSpace)
                {
                    t.localPosition = original.transform.position;
                    t.localRotation = original.transform.rotation;
                    t.localScale = original.transform.lossyScale;
                }
                t.SetParent(parent, worldSpace);
            }
            if (original.m_ActiveSelf) root.SetActive(true);
            return root;
        }

        private static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map, bool isRoot)
        {
            GameObject go = new GameObject(src.name, !isRoot && src.m_ActiveSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.transform;
            if (st.GetType() != typeof(Transform)) go.AddComponent(st.GetType());
            Transform t = go.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                if (sc.m_Destroyed) continue;
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.m_GameObject = go;
                go.m_Components.Add(c);
                FrameLoop.Register(c);
                map[sc] = c;
            }
            foreach (Transform child in st.m_Children)
            {
                if (!child.m_Destroyed) CopyObjects(child.gameObject, t, map, false);
            }
            return go;
        }

        /// <summary>Copies the serialized fields declared from type down to (not including) the engine's base classes.</summary>
        internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                // The stand-in's own engine types keep their whole state (as Unity's native objects do).
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (engine ? f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) : !IsSerialized(f)) continue;
                    object value = f.GetValue(src);
                    f.SetValue(dst, engine && value != null && !(value is Object) && !IsSerializable(value.GetType()) ? value : CopyValue(value, map, depth));
                }
            }
        }

        /// <summary>
        /// As Unity's serializer leaves no serialized field null: a new component or asset gets an empty string,
        /// array or list, and a new object of each serializable class, in place of null (to the serializer's
        /// depth); references to engine objects stay null.
        /// </summary>
        internal static void FillDefaults(object obj, Type type, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.DeclaringType != t || !IsSerialized(f) || f.GetValue(obj) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(obj, string.Empty);
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && depth < 7)
                    {
                        object value = CreateInstance(ft);
                        FillDefaults(value, ft, depth + 1);
                        f.SetValue(obj, value);
                    }
                }
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(ValueType);
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !HasAttribute(f, "SerializeField")) return false;
            return IsSerializable(f.FieldType);
        }

        private static bool HasAttribute(FieldInfo f, string name)
        {
            foreach (object a in f.GetCustomAttributes(true))
            {
                if (a.GetType().Name == name || a.GetType().Name == name + "Attribute") return true;
            }
            return false;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return result;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(t);
                foreach (object item in list) result.Add(CopyValue(item, map, depth));
                return result;
            }
            if (depth >= 10 || !IsSerializable(t)) return t.IsValueType ? value : null;
            object fresh = t.IsValueType ? value : CreateInstance(t);
            CopyFields(value, fresh, t, map, depth + 1);
            return fresh;
        }

        private static object CreateInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }
}
