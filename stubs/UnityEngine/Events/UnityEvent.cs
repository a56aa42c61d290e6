// Stands in for Unity's events (UnityEngine.Events): UnityEvent and UnityEvent<T> with listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners are called in the order added; an exception goes to Invoke's caller, as in Unity.
    /// Instantiate copies the listeners; one that is a method of a component inside the copied hierarchy is
    /// re-bound to that component's copy.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        public int GetListenerCount() => listeners.Count;
        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.listeners = listeners.ConvertAll(d => UnityEngine.Cloner.Remap(d, map));
            return c;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}
