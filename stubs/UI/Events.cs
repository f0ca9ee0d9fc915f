// Stand-in for Unity's UnityEngine.Events (UnityEvent and UnityAction), plus the editor call that adds a saved listener.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // A listener saved with the scene: object and method name, so a copied object calls its own copy.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();

        // As the engine: a listener whose object was destroyed is skipped.
        internal static bool AllowInvoke(Delegate call)
        {
            return !(call.Target is Object o) || o != null;
        }

        internal void InvokeAll(Action<Delegate> run)
        {
            foreach (PersistentCall p in persistentCalls.ToArray())
            {
                if (p.target == null)
                {
                    continue;
                }
                MethodInfo m = p.target.GetType().GetMethod(p.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try
                {
                    m.Invoke(p.target, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            if (calls == null)
            {
                calls = new List<Delegate>();
            }
            foreach (Delegate call in calls.ToArray())
            {
                if (AllowInvoke(call))
                {
                    run(call);
                }
            }
        }

        public void RemoveAllListeners()
        {
            calls?.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            (calls ??= new List<Delegate>()).Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls?.Remove(call);
        }

        public void Invoke()
        {
            InvokeAll(c => ((UnityAction)c)());
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        // What wiring a button in the editor does: the listener is saved with the object and copied with it.
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            if (!(call.Target is UnityEngine.Object target))
            {
                throw new System.ArgumentException("Could not register callback " + call.Method.Name + ": the target is not an engine object");
            }
            unityEvent.persistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }
    }
}
