using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Hands out instances of prefabs: a recycled (deactivated) instance of the same prefab is
    /// activated again, otherwise a new one is instantiated. Instances destroyed meanwhile
    /// (e.g. with their parent) are dropped. Lives in a scene and registers itself with the context
    /// while it exists.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        private readonly Dictionary<GameObject, List<GameObject>> _recycled = new Dictionary<GameObject, List<GameObject>>();
        private readonly Dictionary<GameObject, GameObject> _prefabs = new Dictionary<GameObject, GameObject>();

        private void Awake()
        {
            Context.Instance.Set(this);
        }

        private void OnDestroy()
        {
            Context context = Context.Instance;
            if (context != null && context.GetOrNull<ObjectPool>() == this)
            {
                context.Remove(this);
            }
        }

        public GameObject Spawn(GameObject prefab)
        {
            if (_recycled.TryGetValue(prefab, out List<GameObject> recycled))
            {
                while (recycled.Count > 0)
                {
                    GameObject instance = recycled[recycled.Count - 1];
                    recycled.RemoveAt(recycled.Count - 1);
                    if (instance != null)
                    {
                        instance.SetActive(true);
                        return instance;
                    }
                    _prefabs.Remove(instance);
                }
            }

            GameObject created = Instantiate(prefab);
            _prefabs.Add(created, prefab);
            return created;
        }

        public T Spawn<T>(T prefab) where T : Component
        {
            return Spawn(prefab.gameObject).GetComponent<T>();
        }

        /// <summary>
        /// Deactivates the instance and keeps it for the next Spawn of its prefab; an object the
        /// pool did not make is only deactivated.
        /// </summary>
        public void Recycle(GameObject instance)
        {
            instance.SetActive(false);
            if (!_prefabs.TryGetValue(instance, out GameObject prefab))
            {
                return;
            }

            if (!_recycled.TryGetValue(prefab, out List<GameObject> recycled))
            {
                recycled = new List<GameObject>();
                _recycled.Add(prefab, recycled);
            }

            if (!recycled.Contains(instance))
            {
                recycled.Add(instance);
            }
        }
    }
}
