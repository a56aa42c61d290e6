// Stands in for Unity's player loop (UnityEngine): the frame loop the host drives (HostLoop), simulated Time,
// lifecycle messages found by name, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class HostLoop
    {
        /// <summary>
        /// Every frame advances simulated time by this fixed 0.02 s, so Time.deltaTime never varies
        /// here, unlike Unity, where it follows the real frame rate.
        /// </summary>
        public const float deltaTime = 0.02f;
        /// <summary>Raised once per frame after Update, FixedUpdate, coroutines and Invoke.</summary>
        public static event Action LateFrame;
        /// <summary>Raised by Reset() so other stand-ins clear their static state.</summary>
        public static event Action Resetting;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Exception> errors = new List<Exception>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int frame;
        static bool building;

        internal struct Invocation { public MonoBehaviour target; public string method; public float due; }

        /// <summary>Live objects (not prefabs/assets, not destroyed) in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects => objects.FindAll(g => !g.destroyed);
        /// <summary>Exceptions thrown by game code inside lifecycle calls, coroutines and Invoke (logged, as Unity does, and kept here).</summary>
        public static IReadOnlyList<Exception> Errors => errors;
        public static int FrameCount => frame;

        public static void Reset()
        {
            Resetting?.Invoke();
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); errors.Clear();
            frame = 0; building = false;
            Input.ResetState(); Resources.Clear(); PlayerPrefs.ResetMemory(); Screen.ResetState(); Application.ResetState();
            AudioSource.played.Clear();
            EventSystems.EventSystem.current = null;
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < n && !Application.quitRequested; i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            RunStarts();
            foreach (var mb in behaviours.ToArray()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            // FixedUpdate runs exactly once per frame and after Update, whereas Unity runs it zero
            // or more times per frame, ahead of Update, to keep pace with the fixed timestep.
            foreach (var mb in behaviours.ToArray()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
            foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.done);
            var due = invokes.FindAll(i => i.due <= Time.time + 1e-4f);
            invokes.RemoveAll(i => i.due <= Time.time + 1e-4f);
            foreach (var i in due) if (!i.target.destroyed) Call(i.target, i.method);
            foreach (var mb in behaviours.ToArray()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            try { LateFrame?.Invoke(); } catch (Exception e) { Report(e); }
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour on an active object; an IEnumerator result runs as a coroutine.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                var m = Method(mb.GetType(), "OnApplicationPause", 1);
                if (m == null) continue;
                var r = Invoke(mb, m, new object[] { paused });
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
        }

        /// <summary>Host: builds a scene as Unity loads one: objects and components made inside build get their fields
        /// set first; afterwards every active one gets Awake and OnEnable, in creation order. Prefabs built inside and
        /// given to Resources.Add are never woken.</summary>
        public static void BuildScene(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var g in objects.ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy)
                    {
                        if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                        if (mb.enabled && g.activeInHierarchy && !mb.destroyed) CallEnable(mb);
                    }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; any = true; Call(mb, "Start"); }
            }
        }

        internal static void Register(GameObject g) => objects.Add(g);
        internal static void Track(Component c) { if (c is MonoBehaviour mb) behaviours.Add(mb); }
        internal static void Added(Component c)
        {
            Track(c);
            if (c is MonoBehaviour mb && !building && c.gameObject.activeInHierarchy)
            {
                mb.awoken = true; Call(mb, "Awake");
                if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) CallEnable(mb);
            }
        }

        /// <summary>The object just became active in the hierarchy: Awake (first time) and OnEnable, then its active children.</summary>
        internal static void Activate(GameObject g)
        {
            if (building) return;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !g.activeInHierarchy) continue;
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && g.activeInHierarchy && !mb.destroyed) CallEnable(mb);
            }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            if (building) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    foreach (var co in coroutines) if (co.owner == (object)mb) co.done = true;
                    CallDisable(mb);
                }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        internal static void CallEnable(MonoBehaviour mb) { if (!mb.enableCalled) { mb.enableCalled = true; Call(mb, "OnEnable"); } }
        internal static void CallDisable(MonoBehaviour mb) { if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); } }

        internal static void QueueDestroy(Object o) => pendingDestroy.Add(o);

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject g)
                    {
                        if (g.activeInHierarchy) Deactivate(g);
                        Teardown(g);
                        var p = g.transform.parent;
                        if (p != null) { p.children.Remove(g.transform); g.transform.parentRaw = null; }
                    }
                    else if (o is Component c)
                    {
                        if (c is Transform) continue;
                        if (c is MonoBehaviour mb) { CallDisable(mb); if (mb.awoken) Call(mb, "OnDestroy"); }
                        c.gameObject.components.Remove(c);
                        c.destroyed = true;
                    }
                    else o.destroyed = true;
                }
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        static void Teardown(GameObject g)
        {
            foreach (var ch in g.transform.children.ToArray()) Teardown(ch.gameObject);
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb) { CallDisable(mb); if (mb.awoken) Call(mb, "OnDestroy"); }
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        /// <summary>Finds a method by name on the type or its bases (any visibility), cached per type.</summary>
        internal static MethodInfo Method(Type t, string name, int parameters)
        {
            var key = (t, name, parameters);
            lock (methods)
            {
                if (methods.TryGetValue(key, out var m)) return m;
                for (var x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
                    foreach (var mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == parameters) { m = mi; break; }
                return methods[key] = m;
            }
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name, 0);
            if (m == null) return;
            var r = Invoke(mb, m, null);
            if (r is IEnumerator e && name == "Start") mb.StartCoroutine(e);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        internal static void Report(Exception e) { errors.Add(e); Debug.LogException(e); }
        internal static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }
    }

    public static class Time
    {
        /// <summary>Simulated: frames run × HostLoop.deltaTime.</summary>
        public static float time => HostLoop.frame * HostLoop.deltaTime;
        public static float deltaTime => HostLoop.deltaTime;
        /// <summary>
        /// This is read-only and always equals the frame step here; in Unity, fixedDeltaTime can be
        /// set and is separate from deltaTime.
        /// </summary>
        public static float fixedDeltaTime => HostLoop.deltaTime;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        int waitFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready()
        {
            if (owner.destroyed) { done = true; return false; }
            if (HostLoop.frame <= waitFrame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= resumeAt - 1e-4f;
                // Yielding a WWW blocks the whole frame until the request finishes, whereas in
                // Unity the game keeps running and the coroutine resumes once the download is
                // done.
                case WWW w: w.WaitUntilDone(); return true;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { HostLoop.Report(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = top.Current;
                waitFrame = HostLoop.frame;
                if (wait is WaitForSeconds s) resumeAt = Time.time + s.seconds;
                return;
            }
        }
    }
}
