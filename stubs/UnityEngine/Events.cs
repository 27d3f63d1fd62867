// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T>, UnityAction): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] protected List<TAction> listeners = new List<TAction>();
        public void AddListener(TAction call) { (listeners ??= new List<TAction>()).Add(call); }
        public void RemoveAllListeners() { listeners?.Clear(); }
        protected TAction[] Calls => listeners == null ? new TAction[0] : listeners.ToArray();
    }

    /// <summary>
    /// UnityEvent has no Invoke() in this stub, unlike Unity's, so its listeners are only ever
    /// stored.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction> { }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls) a(arg0); }
    }
}
