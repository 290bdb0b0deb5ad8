// Stand-in for Unity's UnityEngine.Object: name, instance id, destroyed-equals-null, Destroy, Instantiate (deep clone), finding.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        private readonly int _instanceId = --s_nextId;
        private string _name = string.Empty;
        internal bool _destroyed;

        public string name
        {
            get => NameCore;
            set => NameCore = value;
        }

        internal virtual string NameCore
        {
            get => _name;
            set => _name = value ?? string.Empty;
        }

        public int GetInstanceID() => _instanceId;

        public override string ToString() => _destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;

        public override int GetHashCode() => _instanceId;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;

        public static void Destroy(Object obj) => Engine.DestroyLater(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                // Only components of GameObjects are searched, so asking for GameObject or a
                // ScriptableObject type finds nothing here, while Unity's FindObjectsOfType also
                // returns loaded objects of those types.
                foreach (Component c in go.ComponentList)
                {
                    if (c is T tc && (!(c is Behaviour b) || b.enabled))
                    {
                        found.Add(tc);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
