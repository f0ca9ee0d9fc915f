// Stand-in for the Unity engine's Object (null semantics of destroyed objects, Destroy, Instantiate with a deep copy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);

        public override int GetHashCode() => id;

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object exists) => Alive(exists);

        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return !la && !lb;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        // At the end of the frame, or t seconds of scaled time later.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go)) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Active objects only.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject root in EngineHost.roots.ToArray())
            {
                if (root.activeSelf && !root.destroyed)
                {
                    foreach (GameObject go in EngineHost.ActiveTree(root))
                    {
                        if (go is T g) found.Add(g);
                        foreach (Component c in go.components)
                        {
                            if (c is T t && !c.destroyed) found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, position, rotation);
        }

        // Builds the whole copy, copies the fields, places it, then runs Awake/OnEnable of the copy.
        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // This is a shallow memberwise copy, so reference-type fields still point at the
                // original's objects. Unity instead copies the object's serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (var p in pairs)
            {
                SerialCopy.CopyFields(p.Key, p.Value, map);
            }
            Transform st = source.transform, ct = clone.transform;
            EngineHost.roots.Add(clone);
            if (!ReferenceEquals(parent, null)) ct.SetParentQuiet(parent);
            if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            else if (ReferenceEquals(parent, null) || worldStays)
            {
                ct.position = st.position;
                ct.rotation = st.rotation;
            }
            EngineHost.hierarchyVersion++;
            if (clone.activeInHierarchy) EngineHost.ActivationChanged(clone, true);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            Transform t = go.transform, s = src.transform;
            t.localPos = s.localPos;
            t.localRot = s.localRot;
            t.localScl = s.localScl;
            map[s] = t;
            pairs.Add(new KeyValuePair<Component, Component>(s, t));
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component n = EngineHost.NewComponent(go, c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in s.children.ToArray())
            {
                if (!child.gameObject.destroyed)
                {
                    GameObject cc = CloneTree(child.gameObject, map, pairs);
                    cc.transform.parentT = t;
                    t.children.Add(cc.transform);
                }
            }
            return go;
        }
    }

    // The engine's serialization rules, as far as a copy needs them.
    internal static class SerialCopy
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();
        private static readonly Assembly engine = typeof(Object).Assembly;

        private static readonly HashSet<Type> stops = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        // Public or [SerializeField] fields (every field of the stand-ins' own types), not [NonSerialized], of a kind the engine saves.
        private static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !stops.Contains(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Saved(f.FieldType)) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == engine) list.Add(f);
                    }
                }
                return fieldCache[type] = list.ToArray();
            }
        }

        private static bool Saved(Type t)
        {
            lock (serializable)
            {
                if (serializable.TryGetValue(t, out bool ok)) return ok;
                serializable[t] = true;
                if (t.IsArray) ok = t.GetArrayRank() == 1 && Saved(t.GetElementType());
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // Unlike Unity, which does not serialize nested collections, a list whose
                    // element type is itself a list or array still counts as saved here. The same
                    // holds for an array of lists.
                    ok = Saved(t.GetGenericArguments()[0]);
                }
                else if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t == typeof(IntPtr))
                {
                    ok = false;
                }
                else
                {
                    // Every value type counts as saved, including structs without [Serializable]
                    // and types such as decimal or DateTime. As a result, a clone keeps these
                    // values, whereas Unity's Instantiate copies only serialized data and leaves
                    // the clone's field at its default.
                    ok = t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                        || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !t.Assembly.GetName().Name.StartsWith("System"));
                }
                serializable[t] = ok;
                return ok;
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    nl.Add(CopyValue(item, map, depth + 1));
                }
                return nl;
            }
            object n;
            try
            {
                // The copy is made of the value's runtime type, so an instance of a derived class
                // stays derived. Unity's plain serialized fields instead store only the declared
                // type.
                n = Activator.CreateInstance(v.GetType(), true);
            }
            catch (MissingMethodException)
            {
                n = RuntimeHelpers.GetUninitializedObject(v.GetType());
            }
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
