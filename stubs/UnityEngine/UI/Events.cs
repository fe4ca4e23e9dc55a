// Stand-in for Unity's UnityEvent and UnityAction: listeners added at run time, called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added at run time belong to this event only: a copy made by Instantiate starts
        // without them, as in Unity. The list is tagged with its event so that a copy can tell.
        sealed class Calls
        {
            public readonly object owner;
            public readonly List<Delegate> list = new List<Delegate>();
            public Calls(object owner) { this.owner = owner; }
        }

        Calls calls;

        List<Delegate> Listeners => (calls != null && calls.owner == this ? calls : calls = new Calls(this)).list;

        protected void Add(Delegate call) => Listeners.Add(call);

        protected void Remove(Delegate call) => Listeners.RemoveAll(d => d.Equals(call));

        public void RemoveAllListeners() => Listeners.Clear();

        /// <summary>Calls every listener; one that throws is logged and the others still run.</summary>
        protected void Call(Action<Delegate> invoke)
        {
            foreach (var d in Listeners.ToArray())
            {
                try { invoke(d); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Call(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Call(d => ((UnityAction<T0>)d)(arg0));
    }
}
