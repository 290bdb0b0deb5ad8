/*
 * Raises OnAdd after each Add and OnRemove only after a successful Remove; these hide List's
 * methods, so calls through List<T> or IList raise nothing.
 */
using System;
using System.Collections.Generic;

namespace TorvaRio
{
    [Serializable]
    public class ObservedList<T> : List<T>
    {
        public event Action<T> OnAdd;
        public event Action<T> OnRemove;

        public new void Add(T item)
        {
            base.Add(item);
            OnAdd?.Invoke(item);
        }

        public new void Remove(T item)
        {
            if (base.Remove(item))
            {
                OnRemove?.Invoke(item);
            }
        }
    }
}
