// Stands in for Unity's engine core (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour,
// the inspector attributes, and Instantiate's deep copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
        /// <summary>Takes effect at the end of the frame (OnDisable, OnDestroy, then equal to null).</summary>
        public static void Destroy(Object obj) { if (!Dead(obj)) HostLoop.QueueDestroy(obj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;
        internal bool isAsset;
        public int layer;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            components.Add(new Transform { owner = this });
            if (register) HostLoop.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get => _tag; set => _tag = value; }
        public bool CompareTag(string tag) => _tag == tag;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !destroyed && !isAsset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal void SetActiveRaw(bool v) => _activeSelf = v;

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) HostLoop.Activate(this);
            else if (was && !now) HostLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var t = (Transform)Activator.CreateInstance(type, true);
                t.owner = this;
                transform.MoveStateTo(t);
                components[0] = t;
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (!isAsset) HostLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
        /// <summary>This object and its descendants, skipping inactive children (and all below them) unless asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> l)
        {
            foreach (var c in g.components) if (c is T t) l.Add(t);
            foreach (var ch in g.transform.children)
                if (includeInactive || ch.gameObject.activeSelf) Collect(ch.gameObject, includeInactive, l);
        }
        public T GetComponentInParent<T>()
        {
            // Components on inactive objects are returned too. Unity's GetComponentInParent skips
            // objects that are not active by default.
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        /// <summary>The first active object (creation order) with that name; a path "a/b" walks down from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var g in HostLoop.objects)
                    if (!g.destroyed && g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy)
                    {
                        var t = g.transform;
                        for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var g in HostLoop.objects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !destroyed && owner.activeInHierarchy && mb.awoken)
                {
                    if (value) HostLoop.CallEnable(mb); else HostLoop.CallDisable(mb);
                }
            }
        }
        public bool isActiveAndEnabled => !destroyed && m_Enabled && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        /// <summary>Runs the routine now up to its first yield, then on each frame's coroutine step.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!owner.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            var c = new Coroutine(this, routine);
            HostLoop.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in HostLoop.coroutines) if (c.owner == (object)this) c.done = true; }

        /// <summary>Calls the named method (of any visibility) after delay seconds of simulated time.</summary>
        public void Invoke(string methodName, float time) => HostLoop.invokes.Add(new HostLoop.Invocation { target = this, method = methodName, due = Time.time + time });
        public void CancelInvoke() => HostLoop.invokes.RemoveAll(i => i.target == (object)this);
        public void CancelInvoke(string methodName) => HostLoop.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
        public bool IsInvoking(string methodName) => HostLoop.invokes.Exists(i => i.target == (object)this && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Instantiate: a deep copy of a hierarchy; fields Unity would serialize (public or [SerializeField]:
    /// values, structs, object references, arrays and lists of them, events, [Serializable] classes) are copied,
    /// and references into the copied hierarchy point at the copies.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly object Skip = new object();

        internal static Object Clone(Object original)
        {
            if (original is GameObject g) return CloneHierarchy(g);
            if (original is Component c)
            {
                var root = CloneHierarchy(c.gameObject);
                int i = c.gameObject.components.IndexOf(c);
                return root.components[i];
            }
            // A plain Object is copied by taking every instance field as it is, serialized or not,
            // so any references it holds are shared with the original. Unity's Instantiate copies
            // only serialized data.
            var copy = (Object)CopyObject(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneHierarchy(GameObject src)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var created = new List<GameObject>();
            var root = Shell(src, null, map, pairs, created);
            root.name = src.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            foreach (var g in created) HostLoop.Register(g);
            foreach (var (_, d) in pairs) if (!(d is Transform)) HostLoop.Track(d);
            if (root.activeInHierarchy) HostLoop.Activate(root);
            return root;
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs, List<GameObject> created)
        {
            var dst = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            dst.SetActiveRaw(src.activeSelf);
            created.Add(dst);
            map[src] = dst;
            foreach (var c in src.components)
            {
                Component d;
                if (c is Transform) { d = c.GetType() == typeof(Transform) ? dst.transform : (Transform)dst.AddComponent(c.GetType()); }
                else { d = (Component)Activator.CreateInstance(c.GetType(), true); d.owner = dst; dst.components.Add(d); }
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent != null) { dst.transform.parentRaw = parent; parent.children.Add(dst.transform); }
            foreach (var ch in src.transform.children) Shell(ch.gameObject, dst.transform, map, pairs, created);
            return dst;
        }

        static FieldInfo[] Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var f)) return f;
                var l = new List<FieldInfo>();
                for (var x = t; x != null && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                    foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!fi.IsInitOnly && !fi.IsNotSerialized && (fi.IsPublic || fi.IsDefined(typeof(SerializeField))) && Serializable(fi.FieldType))
                            l.Add(fi);
                return fieldCache[t] = l.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t == typeof(object)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            foreach (var f in Fields(s.GetType()))
            {
                var v = CopyValue(f.GetValue(s), map);
                if (v != Skip) f.SetValue(d, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null reference stays null in the copy, even in a field whose type is a
            // [Serializable] class. Unity's serializer gives such a field a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map); if (e != Skip) r.SetValue(e, i); }
                return r;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in list) { var c = CopyValue(e, map); r.Add(c == Skip ? null : c); }
                return r;
            }
            // Every listener is copied here, including those added with AddListener. Unity's
            // Instantiate carries over only the persistent listeners set in the inspector, not
            // runtime ones.
            if (v is UnityEngine.Events.UnityEventBase ev) return ev.CloneFor(map);
            if (Serializable(t)) return CopyObject(v, map, false);
            return Skip;
        }

        static object CopyObject(object v, Dictionary<object, object> map, bool allFields)
        {
            var t = v.GetType();
            var r = RuntimeHelpers.GetUninitializedObject(t);
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var c = allFields ? f.GetValue(v) : CopyValue(f.GetValue(v), map);
                    if (c != Skip) f.SetValue(r, c);
                }
            return r;
        }

        internal static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            if (d.Target is Object o && map.TryGetValue(o, out var n)) return Delegate.CreateDelegate(d.GetType(), n, d.Method);
            return d;
        }
    }
}
