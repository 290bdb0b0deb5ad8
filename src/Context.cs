/*
 * Holds a scene-wide registry: one object per type, plus per-type ObservedList collections whose
 * add and remove events others can subscribe to. Awake sets the static Instance, so reading it
 * earlier gives null. A type's list must be registered before AddGameObject or RemoveGameObject do
 * anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio
{
    public class Context : MonoBehaviour
    {
        /// <summary>
        /// Keyed by the generic argument rather than the runtime type, so an object added as a base
        /// type is found only under that base type.
        /// </summary>
        readonly Dictionary<Type, object> _contextObjects = new Dictionary<Type, object>();
        readonly Dictionary<Type, IList> _contextGameObjects = new Dictionary<Type, IList>();

        public static Context Instance { get; private set; }

        private void Awake()
        {
            // A later duplicate also deactivates itself at once, because Destroy only takes effect
            // at the end of the frame.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                gameObject.SetActive(false);
            }
            else
            {
                Instance = this;
            }
        }

        public T Get<T>() where T : class
        {
            // Throws KeyNotFoundException if nothing was stored for T.
            return (T)_contextObjects[typeof(T)];
        }

        public T GetOrNull<T>() where T : class
        {
            if (_contextObjects.TryGetValue(typeof(T), out object contextObject))
            {
                return (T)contextObject;
            }
            return null;
        }

        public void Add<T>(T contextObject) where T : class
        {
            // Throws on a duplicate type, whereas Set replaces.
            _contextObjects.Add(typeof(T), contextObject);
        }

        public void Set<T>(T contextObject) where T : class
        {
            if (_contextObjects.ContainsKey(typeof(T)))
            {
                _contextObjects[typeof(T)] = contextObject;
            }
            else
            {
                Add<T>(contextObject);
            }
        }

        public void Remove<T>(T contextObject) where T : class
        {
            // Removes only when the same reference is stored, so an older owner cannot remove a
            // newer replacement; throws if T was never stored.
            object existingObject = _contextObjects[typeof(T)];
            if (existingObject == contextObject)
            {
                _contextObjects.Remove(typeof(T));
            }
        }

        public ObservedList<T> RegisterGameObjectType<T>() where T : class
        {
            if (!_contextGameObjects.TryGetValue(typeof(T), out IList gameObjects))
            {
                gameObjects = new ObservedList<T>();
                _contextGameObjects.Add(typeof(T), gameObjects);
            }
            return gameObjects as ObservedList<T>;
        }

        public void UnregisterGameObjectType<T>() where T : class
        {
            _contextGameObjects.Remove(typeof(T));
        }

        public void AddGameObject<T>(T gameObject) where T : class
        {
            var gameObjects = GetGameObjectsOrNull<T>();
            gameObjects?.Add(gameObject);
        }

        public void RemoveGameObject<T>(T gameObject) where T : class
        {
            var gameObjects = GetGameObjectsOrNull<T>();
            gameObjects?.Remove(gameObject);
        }

        public ObservedList<T> GetGameObjectsOrNull<T>() where T : class
        {
            if (_contextGameObjects.TryGetValue(typeof(T), out IList gameObjects))
            {
                return gameObjects as ObservedList<T>;
            }
            return null;
        }

        public ObservedList<T> GetGameObjects<T>() where T : class
        {
            return _contextGameObjects[typeof(T)] as ObservedList<T>;
        }
    }
}
