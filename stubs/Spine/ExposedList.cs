// Stand-in for Spine's Spine.ExposedList<T>: a list whose backing array (Items) is open to callers.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[0];

        public int Count => Items.Length;

        internal void EnsureCount(int count)
        {
            if (Items.Length < count)
            {
                Array.Resize(ref Items, count);
            }
        }
    }
}
