// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the messages (found by name, whatever their access,
// in the most derived class that declares them), coroutines, Invoke and print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        public GameObject gameObject { get { return gameObjectField; } }
        public Transform transform { get { return gameObjectField.transform; } }
        public override string name { get { return gameObject.name; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;
        internal bool awoken, live, started;

        public bool enabled { get { return _enabled; } set { _enabled = value; Refresh(); } }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }

        /// <summary>Awake on the first activation; OnEnable/OnDisable when "active and enabled" changes.</summary>
        internal void Refresh()
        {
            if (gameObject.Live && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
            }
            bool should = gameObject.Live && _enabled && !dying;
            if (should && !live)
            {
                live = true;
                Messages.Send(this, "OnEnable");
            }
            else if (!should && live)
            {
                live = false;
                Messages.Send(this, "OnDisable");
            }
            if (!gameObject.Live || dying)
                EngineLoop.StopCoroutines(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool stopped;
    }

    /// <summary>Finds and calls a message (Awake, Update, ...) or an invoked method by name.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int argc)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name, argc), out var found))
                    return found;
                MethodInfo m = null;
                for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                    foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length == argc)
                            m = candidate;
                return cache[(type, name, argc)] = m;
            }
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged, as Unity does, and the game goes on.</summary>
        public static bool Send(Behaviour target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
                return false;
            try
            {
                // A message declared to return IEnumerator, such as a Start written as a
                // coroutine, is only called here, so its body never runs. Unity starts such a
                // Start as a coroutine.
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }
    }
}
