// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list shared by all UnityEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners() => _listeners.Clear();

        internal void Add(Delegate listener) => _listeners.Add(listener);

        internal void Remove(Delegate listener)
        {
            int index = _listeners.LastIndexOf(listener);
            if (index >= 0)
            {
                _listeners.RemoveAt(index);
            }
        }

        // A copy, so listeners added or removed while invoking take effect from the next Invoke.
        internal Delegate[] Listeners => _listeners.ToArray();
    }
}
