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

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.MoveToDontDestroyOnLoad(target);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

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
                if (go is T t && go.activeInHierarchy)
                {
                    found.Add(t);
                }
                if (!go.activeInHierarchy)
                {
                    continue;
                }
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
