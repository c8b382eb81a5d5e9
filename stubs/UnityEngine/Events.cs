// Stand-in for UnityEngine.Events: events whose listeners are added at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] private readonly List<TAction> _listeners = new List<TAction>();

        public void AddListener(TAction call) => _listeners.Add(call);

        /// <summary>Removes the same delegate that was added, as Unity does.</summary>
        public void RemoveListener(TAction call) => _listeners.Remove(call);

        public void RemoveAllListeners() => _listeners.Clear();

        protected IEnumerable<TAction> Listeners() => _listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        /// <summary>
        /// Only listeners added at run time are called; Unity also calls persistent ones set in the
        /// Inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (var l in Listeners()) l?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var l in Listeners()) l?.Invoke(arg0);
        }
    }
}
