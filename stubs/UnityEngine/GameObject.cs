// Stand-in for the Unity engine's GameObject, Component and Behaviour (active state, tags, components, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool keep;
        private int activeVersion = -1;
        private bool activeCache;

        /// <summary>
        /// Any string is accepted as a tag here, where Unity refuses a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// A plain field here, so any number is stored; Unity's layer property rejects a value
        /// outside 0 to 31 with an error.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        // A RectTransform among the types makes it the object's transform, as the engine does.
        public GameObject(string name, params Type[] components)
            : this(name, Array.Find(components ?? Type.EmptyTypes, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), true)
        {
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool root)
        {
            this.name = name;
            tr = (Transform)EngineHost.NewComponent(this, transformType);
            if (root) EngineHost.roots.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (activeVersion != EngineHost.hierarchyVersion)
                {
                    Transform p = tr.parentT;
                    activeCache = activeSelfFlag && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
                    activeVersion = EngineHost.hierarchyVersion;
                }
                return activeCache;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineHost.hierarchyVersion++;
            if (was != activeInHierarchy) EngineHost.ActivationChanged(this, !was);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Adding a RectTransform replaces the Transform, keeping parent, children and local values.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return tr.GetType() == componentType ? tr : ReplaceTransform(componentType);
            Component c = EngineHost.NewComponent(this, componentType);
            if (c is MonoBehaviour mb && !EngineHost.building && activeInHierarchy) EngineHost.Wake(mb);
            return c;
        }

        private Transform ReplaceTransform(Type type)
        {
            Transform old = tr;
            var n = (Transform)Activator.CreateInstance(type, true);
            n.go = this;
            n.localPos = old.localPos;
            n.localRot = old.localRot;
            n.localScl = old.localScl;
            n.parentT = old.parentT;
            n.children.AddRange(old.children);
            foreach (Transform c in n.children)
            {
                c.parentT = n;
            }
            if (!ReferenceEquals(old.parentT, null))
            {
                List<Transform> siblings = old.parentT.children;
                siblings[siblings.IndexOf(old)] = n;
            }
            components[components.IndexOf(old)] = n;
            tr = n;
            old.destroyed = true;
            return n;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
            {
                if (c is T x) list.Add(x);
            }
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; !ReferenceEquals(t, null); t = t.parentT)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!EngineHost.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // With '/' a path from a root; else any active object of that name. Active objects only.
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string first = cut < 0 ? path : path.Substring(0, cut);
                foreach (GameObject root in EngineHost.roots.ToArray())
                {
                    if (root.name == first && !root.destroyed && root.activeSelf)
                    {
                        Transform t = cut < 0 ? root.tr : root.tr.Find(path.Substring(cut + 1));
                        if (!ReferenceEquals(t, null) && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in EngineHost.AllActive())
            {
                if (go.name == name) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined simply matches nothing and gives null in this stub, unlike
        /// Unity, which throws a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.AllActive())
            {
                if (go.tag == tag) return go;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag yields an empty array here, whereas Unity throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineHost.AllActive())
            {
                if (go.tag == tag) list.Add(go);
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return ReferenceEquals(go, null) ? base.name : go.name; }
            set
            {
                if (!ReferenceEquals(go, null)) go.name = value;
                else base.name = value;
            }
        }

        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    EngineHost.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }
}
