// Stand-in for the Unity engine's player loop: registry of live objects, lifecycle, frame order, coroutines, Invoke, scenes (host API for the program).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        public static string PrefsPath = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
        public static event Action<float, float> Tweens;
        public static event Action Resetting;

        internal static int frameCount;
        internal static int hierarchyVersion;
        internal static bool building;
        internal static string activeScene = "";
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        private static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> fixedUpdaters = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> watchers = new List<MonoBehaviour>();
        private static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Action, int>> posts = new List<KeyValuePair<Action, int>>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static string pendingScene;
        private static bool inEndOfFrame;
        private static bool compactNeeded;
        private static double fixedClock;

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float rate;
            public bool repeat;
            public bool cancelled;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Destroys every root not kept, builds the scene with lifecycle held back, then Awake+OnEnable in creation order.
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject r in roots.ToArray())
            {
                if (!r.keep && !r.destroyed) DestroyNow(r);
            }
            Compact();
            activeScene = name;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
                hierarchyVersion++;
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.destroyed) continue;
                if (mb.go.activeInHierarchy) Wake(mb);
                else Disable(mb);
            }
        }

        internal static void RequestScene(string name) => pendingScene = name;

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frameCount++;
            Time.Advance();
            Input.BeginFrame();
            float step = Time.fixedDeltaTime;
            // The backlog is capped at 17 fixed steps, so a frame never runs more than 17
            // FixedUpdate passes. For example, with a 0.02 step, a one-second frame gives 17
            // passes here, not 50. Unity bounds this catch-up by Time.maximumDeltaTime instead.
            fixedClock = Math.Min(fixedClock + Time.delta, step * 17);
            while (fixedClock >= step - 1e-7)
            {
                fixedClock -= step;
                Time.fixedScaled += step;
                RunStarts();
                Time.inFixed = true;
                try
                {
                    RunUpdates(fixedUpdaters, 2);
                    Physics.Step(step);
                }
                finally
                {
                    Time.inFixed = false;
                }
            }
            RunStarts();
            RunUpdates(updaters, 0);
            RunInvokes();
            RunCoroutines(false);
            RunPosts();
            RaiseTweens();
            RunStarts();
            RunUpdates(lateUpdaters, 1);
            CheckVisibility();
            RunCoroutines(true);
            RunDestroys();
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
            Input.EndFrame();
        }

        // OnApplicationQuit to every live behaviour that has had its Awake, then PlayerPrefs.Save().
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken) Call(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 3 && roots.Count > 0; pass++)
            {
                foreach (GameObject r in roots.ToArray())
                {
                    if (r.destroyed) roots.Remove(r);
                    else DestroyNow(r);
                }
            }
            roots.Clear();
            Compact(true);
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            posts.Clear();
            destroys.Clear();
            pendingScene = null;
            activeScene = "";
            building = false;
            frameCount = 0;
            fixedClock = 0.0;
            hierarchyVersion++;
            Time.Reset();
            Input.Reset();
            Physics.ResetContacts();
            Raise(Resetting);
            PlayerPrefs.Load();
        }

        public static List<GameObject> Roots() => roots.FindAll(r => !r.destroyed);

        public static void Post(Action action, int frames = 1)
        {
            posts.Add(new KeyValuePair<Action, int>(action, frameCount + Math.Max(0, frames)));
        }

        public static void PointerMove(Vector3 screenPos) => Input.Move(screenPos);
        public static void PointerDown(Vector3 screenPos) => Input.Down(screenPos);
        public static void PointerUp(Vector3 screenPos) => Input.Up(screenPos);
        public static void KeyDown(KeyCode key) => Input.Key(key);

        // ---- objects and lifecycle ----

        internal static Component NewComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            switch (c)
            {
                case MonoBehaviour mb:
                    behaviours.Add(mb);
                    mb.update = Loop(mb, "Update", updaters);
                    mb.lateUpdate = Loop(mb, "LateUpdate", lateUpdaters);
                    mb.fixedUpdate = Loop(mb, "FixedUpdate", fixedUpdaters);
                    if (FindMethod(type, "OnBecameVisible") != null || FindMethod(type, "OnBecameInvisible") != null) watchers.Add(mb);
                    break;
                case Collider col:
                    colliders.Add(col);
                    break;
                case Rigidbody rb:
                    bodies.Add(rb);
                    break;
                case Camera cam:
                    cameras.Add(cam);
                    break;
            }
            return c;
        }

        private static Action Loop(MonoBehaviour mb, string name, List<MonoBehaviour> list)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.ReturnType != typeof(void) || m.GetParameters().Length != 0) return null;
            list.Add(mb);
            return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
        }

        // A method of the script by name, private ones and those of base classes too.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                return methods[(type, name)] = found;
            }
        }

        // Calls a message by name; a coroutine method is started. Exceptions are printed, as the engine does.
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(mb, e, null);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return true;
        }

        internal static bool SendToObject(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) any |= Call(mb, name, arg);
            }
            return any;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                pendingStart.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (building) return;
            var list = new List<GameObject>();
            Tree(go.tr, list, true);
            if (nowActive)
            {
                foreach (GameObject g in list)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) Wake(mb);
                    }
                }
                return;
            }
            var stopped = new HashSet<MonoBehaviour>();
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !g.activeInHierarchy)
                    {
                        stopped.Add(mb);
                        Disable(mb);
                    }
                }
            }
            if (stopped.Count > 0) StopCoroutines(co => stopped.Contains(co.owner));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || building || mb.destroyed || !mb.awoken || mb.go == null || !mb.go.activeInHierarchy) return;
            if (mb.enabledFlag && !mb.enableCalled)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabledFlag)
            {
                Disable(mb);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // The object and its descendants, depth first; with activeOnly, subtrees under an inactive child are left out.
        internal static void Tree(Transform t, List<GameObject> list, bool activeOnly)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.children)
            {
                if (!activeOnly || c.gameObject.activeSelf) Tree(c, list, activeOnly);
            }
        }

        internal static List<GameObject> ActiveTree(GameObject root)
        {
            var list = new List<GameObject>();
            if (root.activeInHierarchy) Tree(root.tr, list, true);
            return list;
        }

        internal static List<GameObject> AllActive()
        {
            var list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray())
            {
                if (!r.destroyed && r.activeSelf) Tree(r.tr, list, true);
            }
            return list;
        }

        internal static void QueueDestroy(Object o, float t) => destroys.Add(new KeyValuePair<Object, double>(o, Time.scaled + t));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) DestroyTree(go);
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
                compactNeeded = true;
            }
            else o.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            var all = new List<GameObject>();
            Tree(go.tr, all, false);
            foreach (GameObject g in all)
            {
                if (g.activeInHierarchy)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb) Disable(mb);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                }
            }
            if (go.destroyed) return;
            Transform t = go.tr;
            if (ReferenceEquals(t.parentT, null)) roots.Remove(go);
            else t.parentT.children.Remove(t);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            hierarchyVersion++;
            compactNeeded = true;
        }

        private static void Compact(bool all = false)
        {
            compactNeeded = false;
            foreach (List<MonoBehaviour> list in new[] { behaviours, updaters, lateUpdaters, fixedUpdaters, watchers })
            {
                list.RemoveAll(x => all || x.destroyed);
            }
            colliders.RemoveAll(x => all || x.destroyed);
            bodies.RemoveAll(x => all || x.destroyed);
            cameras.RemoveAll(x => all || x.destroyed);
        }

        // ---- frame phases ----

        private static void RunStarts()
        {
            if (pendingStart.Count == 0) return;
            List<MonoBehaviour> batch = pendingStart;
            pendingStart = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in batch)
            {
                if (mb.destroyed || mb.started) continue;
                if (!mb.enabledFlag || !mb.go.activeInHierarchy)
                {
                    pendingStart.Add(mb);
                    continue;
                }
                mb.started = true;
                Call(mb, "Start");
            }
        }

        private static void RunUpdates(List<MonoBehaviour> list, int kind)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = list[i];
                if (mb.destroyed || !mb.started || !mb.enabledFlag || !mb.go.activeInHierarchy) continue;
                try
                {
                    (kind == 0 ? mb.update : kind == 1 ? mb.lateUpdate : mb.fixedUpdate)();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate, bool repeat)
        {
            invokes.Add(new Invocation { owner = mb, name = name, due = Time.scaled + Math.Max(0f, time), rate = rate, repeat = repeat && rate > 0f });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (Invocation inv in invokes)
            {
                if (ReferenceEquals(inv.owner, mb) && (name == null || inv.name == name)) inv.cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            return invokes.Exists(inv => !inv.cancelled && ReferenceEquals(inv.owner, mb) && (name == null || inv.name == name));
        }

        // Scaled time; they fire whether or not the object is active (only destroying the script ends them).
        private static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                Invocation inv = invokes[i];
                if (inv.cancelled || inv.owner.destroyed || Time.scaled < inv.due - 1e-6) continue;
                if (inv.repeat) inv.due += inv.rate;
                else inv.cancelled = true;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.name);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                    inv.cancelled = true;
                    continue;
                }
                Call(inv.owner, inv.name);
            }
            invokes.RemoveAll(inv => inv.cancelled || inv.owner.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine continue failure: routine is null");
                return null;
            }
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, methodName = name };
            co.stack.Add(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines)
            {
                if (!co.done && which(co)) co.done = true;
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator (also a CustomYieldInstruction) runs nested in it.
        private static void Step(Coroutine co)
        {
            co.frame = frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack[co.stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        // As the engine: a coroutine waiting on this one goes on at once.
                        foreach (Coroutine waiting in coroutines.FindAll(c => !c.done && c.waitKind == 3 && ReferenceEquals(c.waitOn, co)))
                        {
                            Step(waiting);
                        }
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Add(nested);
                    continue;
                }
                co.waitOn = y;
                if (y is WaitForSeconds w)
                {
                    co.waitKind = 1;
                    co.until = Time.scaled + w.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.waitKind = 2;
                    co.until = inEndOfFrame ? frameCount + 1 : frameCount;
                }
                else if (y is Coroutine)
                {
                    co.waitKind = 3;
                }
                else if (y is AsyncOperation)
                {
                    co.waitKind = 4;
                }
                else co.waitKind = 0;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.frame >= frameCount) return false;
            switch (co.waitKind)
            {
                case 1: return Time.scaled >= co.until - 1e-6;
                case 2: return false;
                case 3: return ((Coroutine)co.waitOn).done;
                case 4: return ((AsyncOperation)co.waitOn).isDone;
                default: return true;
            }
        }

        // The frame's coroutines, or with endOfFrame those waiting for the end of the frame.
        private static void RunCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = coroutines[i];
                co.done |= co.owner.destroyed;
                if (!co.done && (endOfFrame ? co.waitKind == 2 && frameCount >= co.until : Ready(co))) Step(co);
            }
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);
        }

        private static void RunPosts()
        {
            if (posts.Count == 0) return;
            var due = new List<Action>();
            posts.RemoveAll(p =>
            {
                if (p.Value > frameCount) return false;
                due.Add(p.Key);
                return true;
            });
            foreach (Action a in due)
            {
                Raise(a);
            }
        }

        private static void RaiseTweens()
        {
            Action<float, float> t = Tweens;
            if (t == null) return;
            foreach (Action<float, float> d in t.GetInvocationList())
            {
                try
                {
                    d(Time.delta, FrameTime);
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        private static void CheckVisibility()
        {
            if (watchers.Count == 0) return;
            Camera cam = Camera.main;
            int n = watchers.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = watchers[i];
                if (mb.destroyed) continue;
                bool seen = cam != null && mb.go.activeInHierarchy && Seen(cam, mb.go);
                if (seen != mb.visible)
                {
                    mb.visible = seen;
                    Call(mb, seen ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }

        // A renderer on the object whose position is on the screen, in front of the camera.
        private static bool Seen(Camera cam, GameObject go)
        {
            // Only the object's pivot point and Camera.main are tested in this stub. Unity calls
            // OnBecameVisible when any camera, the Scene view included, sees any part of the
            // renderer's bounds.
            Renderer r = go.GetComponent<Renderer>();
            if (r == null || !r.enabled) return false;
            Vector3 p = cam.WorldToScreenPoint(go.tr.position);
            return p.z > cam.nearClipPlane && p.z < cam.farClipPlane && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
        }

        private static void RunDestroys()
        {
            if (destroys.Count > 0)
            {
                var due = new List<Object>();
                destroys.RemoveAll(p =>
                {
                    if (Time.scaled < p.Value - 1e-6) return false;
                    due.Add(p.Key);
                    return true;
                });
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
            if (compactNeeded) Compact();
        }

        private static void Raise(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
            {
                try
                {
                    d();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        // One line: type, message and the first frame of the stack.
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string first = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (first.Length > 0 ? " " + first : ""));
        }
    }
}
