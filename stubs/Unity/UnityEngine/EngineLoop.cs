// Stand-in for Unity's player loop and Time: one call a frame (Start, FixedUpdate, Update, coroutines, invokes,
// deferred destroys, then the actions queued for the main thread), with game time in fixed steps of 0.02 s.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
    }

    public static class EngineLoop
    {
        const double Step = 0.02, Eps = 1e-4;
        static double clock;
        internal static double Now { get { return clock; } }
        static int frameCount, work;
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(GameObject obj, double due)> pendingDestroys = new List<(GameObject, double)>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        /// <summary>Queues an action for the main thread (thread-safe); it runs at the end of a frame.</summary>
        public static void Post(Action a) { queue.Enqueue(a); }
        public static void BeginWork() { Interlocked.Increment(ref work); }
        public static void EndWork() { Interlocked.Decrement(ref work); }
        /// <summary>No background work in flight and nothing queued for the main thread.</summary>
        public static bool Idle { get { return Volatile.Read(ref work) == 0 && queue.IsEmpty; } }

        public static void Frame()
        {
            frameCount++;
            clock += Step;
            Time.time = (float)clock;
            // Each frame is one fixed step of 0.02 s here, so deltaTime always equals
            // fixedDeltaTime and game time ignores real time. In Unity, deltaTime follows the real
            // length of the frame.
            Time.deltaTime = Time.fixedDeltaTime = (float)Step;

            foreach (var b in LiveBehaviours())
                if (b.live && !b.started)
                {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times per
            // frame to keep pace with the fixed time step.
            foreach (var b in LiveBehaviours())
                if (b.live && b.started)
                    Messages.Send(b, "FixedUpdate");
            foreach (var b in LiveBehaviours())
                if (b.live && b.started)
                    Messages.Send(b, "Update");

            foreach (var co in coroutines.ToArray())
                if (!co.stopped && frameCount >= co.resumeFrame && clock + Eps >= co.resumeTime)
                    Resume(co);

            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || clock + Eps < inv.due)
                    continue;
                if (inv.repeat >= 0)
                    inv.due += inv.repeat;
                else
                    invokes.Remove(inv);
                if (!Messages.Send(inv.owner, inv.method))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }

            for (var due = DueDestroys(); due.Length > 0; due = DueDestroys())
                foreach (var o in due)
                    DestroyNow(o);

            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var action); n--)
            {
                try { action(); }
                catch (Exception e) { Debug.LogError(e); }
            }
            Input.EndFrame();
        }

        static GameObject[] DueDestroys()
        {
            var due = pendingDestroys.Where(d => clock + Eps >= d.due).ToArray();
            pendingDestroys.RemoveAll(d => clock + Eps >= d.due);
            return due.Select(d => d.obj).ToArray();
        }

        static List<Behaviour> LiveBehaviours()
        {
            return GameObject.scene.Where(go => go.Live).SelectMany(go => go.components.OfType<Behaviour>()).Where(b => b.live).ToList();
        }

        /// <summary>Destroys every scene object at once, forgets registered resources and player prefs, clears queues and timers, time 0.</summary>
        public static void Reset()
        {
            // OnDisable/OnDestroy may create objects (a singleton's Instance): sweep until none is left
            for (var roots = Roots(); roots.Length > 0; roots = Roots())
                foreach (var go in roots)
                    DestroyNow(go);
            Resources.Forget();
            PlayerPrefs.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            while (queue.TryDequeue(out _)) { }
            clock = 0;
            frameCount = 0;
            Time.time = 0;
            Input.SetTouches();
            Input.EndFrame();
        }

        static GameObject[] Roots()
        {
            return GameObject.scene.Where(go => !go.destroyed && (go.transform.parent == null || !go.transform.parent.gameObject.inScene)).ToArray();
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
                return;
            var tree = go.GetTree();
            foreach (var g in tree)
                g.dying = true;
            go.RefreshTree();
            foreach (var c in tree.SelectMany(g => g.components).ToArray())
                Finish(c);
            foreach (var g in tree)
            {
                g.destroyed = true;
                GameObject.scene.Remove(g);
            }
            go.transform.parentField?.children.Remove(go.transform);
        }

        static void Finish(Component c)
        {
            if (c is Behaviour b && b.awoken)
                Messages.Send(b, "OnDestroy");
            if (c is MonoBehaviour m)
                CancelInvokes(m, null);
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        /// <summary>Runs the coroutine to its next yield: null waits a frame, WaitForSeconds game time.</summary>
        static void Resume(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more || co.stopped)
            {
                co.stopped = true;
                coroutines.Remove(co);
                return;
            }
            co.resumeFrame = frameCount + 1;
            // Only null and WaitForSeconds are told apart, so any other yielded value waits one
            // frame. That includes a Coroutine, unlike Unity, where yielding a started Coroutine
            // waits until it ends.
            co.resumeTime = co.routine.Current is WaitForSeconds w ? clock + w.seconds : 0;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                co.stopped = true;
                coroutines.Remove(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = clock + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && i.method == method);
        }
    }
}
