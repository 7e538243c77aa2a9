// Stand-in for the Unity engine: the frame loop that a host drives (Engine.Step, Run, Reset), the
// messages Unity sends by name, coroutines, the 2D trigger pass, delayed Destroy and scene loads.
// Engine is a host-only class: Unity has no such type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> _nextFrame = new List<Action>();
        static readonly HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static int _building;

        /// <summary>Exceptions thrown by scripts during messages and coroutines; Unity logs them and
        /// carries on, and so does this loop.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static int frame { get; private set; }

        /// <summary>Destroys every object and clears time, input, prefs, resources, scenes and the SDK.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _roots.ToArray()) DestroyNow(go);
            _roots.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            _nextFrame.Clear();
            _contacts.Clear();
            Errors.Clear();
            _building = 0;
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            SceneManagement.SceneManager.Reset();
            Application.openedUrls.Clear();
            PluginManager.Reset();
            ModuleManager.Reset();
            AudioManager.Reset();
        }

        /// <summary>Runs frames of 1/60 s for the given time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++) Step(1f / 60f);
        }

        /// <summary>One frame: input, Start, Update, coroutines, triggers, end of frame.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt;
            Time.time += dt;
            Input.NextFrame();

            Action[] later = _nextFrame.ToArray();
            _nextFrame.Clear();
            foreach (Action a in later) Guard(a);

            StartPending();
            // Only Update is sent each frame; Unity also sends FixedUpdate and LateUpdate, which
            // no script gets from this loop.
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb._onEnabled && mb._started && !mb._destroyed) Send(mb, "Update");
            StartPending();

            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.done || co.lastFrame == frame) continue;
                if (co.wait is WaitForEndOfFrame) continue;
                if (co.wait is WaitForSeconds ws)
                {
                    co.waited += dt;
                    if (co.waited < ws.seconds) continue;
                }
                else if (co.wait is Coroutine other && !other.done) continue;
                else if (co.wait is AsyncOperation op && !op.isDone) continue;
                Advance(co);
            }

            // Triggers are checked once per frame, after Update and the coroutine pass. Unity runs
            // them in fixed physics steps before Update, so how many come in a frame, and their
            // order against Update, differ from Unity.
            Physics2D.TriggerPass(_contacts);

            foreach (Coroutine co in _coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame) Advance(co);
            _coroutines.RemoveAll(c => c.done);

            // Objects whose Destroy time has come are removed only here, after the
            // WaitForEndOfFrame coroutines, which therefore still see them alive. Unity destroys
            // them after the Update pass and before rendering, so such a coroutine there already
            // finds them equal to null.
            foreach (KeyValuePair<Object, float> d in _destroyQueue.ToArray())
            {
                if (d.Value > Time.time + 1E-4f) continue;
                _destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            SceneManagement.SceneManager.EndOfFrame();
        }

        /// <summary>Runs the action at the start of the next frame (for the SDK stand-in).</summary>
        internal static void NextFrame(Action a) { _nextFrame.Add(a); }

        static void StartPending()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (!mb._onEnabled || mb._started || mb._destroyed) continue;
                    mb._started = true;
                    any = true;
                    object r = Send(mb, "Start");
                    if (r is IEnumerator e) StartCoroutine(mb, e);
                }
                if (!any) return;
            }
        }

        // ---- scene graph ----

        internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }
        internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }

        internal static IEnumerable<GameObject> AllLive()
        {
            foreach (GameObject root in _roots.ToArray())
            {
                if (!root.live) continue;
                foreach (GameObject go in Walk(root.transform)) yield return go;
            }
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform c in t._children.ToArray())
                foreach (GameObject go in Walk(c)) yield return go;
        }

        internal static IEnumerable<GameObject> RootObjects() { return _roots.ToArray(); }

        /// <summary>While a scene is being built, Awake and OnEnable wait until it is whole.</summary>
        internal static void BeginBuild() { _building++; }
        internal static void EndBuild()
        {
            if (--_building > 0) return;
            foreach (GameObject root in _roots.ToArray()) Refresh(root.transform);
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the subtree's state now requires.</summary>
        internal static void Refresh(Transform t)
        {
            if (_building > 0) return;
            foreach (GameObject go in Walk(t))
                foreach (Component c in go._components.ToArray()) RefreshOne(c);
        }

        internal static void RefreshOne(Component c)
        {
            if (_building > 0 || !(c is MonoBehaviour mb) || mb._destroyed) return;
            GameObject go = mb.gameObject;
            bool awake = go.live && go.activeInHierarchy;
            if (awake && !mb._awoken)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            bool on = awake && mb.enabled && !mb._destroyed;
            if (on && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Send(mb, "OnEnable");
            }
            else if (!on && mb._onEnabled)
            {
                mb._onEnabled = false;
                Send(mb, "OnDisable");
            }
            if (!awake) StopCoroutines(mb);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj) _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go._components.ToArray()) DestroyComponent(c);
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                _roots.Remove(go);
                go._destroyed = true;
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Send(mb, "OnDisable");
                }
                if (mb._awoken) Send(mb, "OnDestroy");
                StopCoroutines(mb);
                _behaviours.Remove(mb);
            }
            c._destroyed = true;
            // A Transform destroyed on its own stays on its object but then compares equal to
            // null; Unity refuses to destroy a Transform, logs an error and leaves it working.
            if (!(c is Transform)) c.gameObject._components.Remove(c);
        }

        // ---- messages ----

        /// <summary>Calls the named method on the script, private ones too, as Unity does.</summary>
        internal static object Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!_methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    foreach (MethodInfo cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (cand.Name == message && cand.GetParameters().Length == args.Length) { m = cand; break; }
                _methods[(type, message)] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.live || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = frame;
            co.waited = 0;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = top.Current;
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in _coroutines) if (co.owner == (object)mb) co.done = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waited;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
