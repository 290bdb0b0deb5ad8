// Stand-in for Unity's UnityEngine.GameObject: components, hierarchy activation, tags, scene membership; drives Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal SceneData OwnScene;
        private Transform _transform;
        private bool _activeSelf = true;

        public GameObject(string name) : this(name, SceneManager.SceneForNewObjects, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, SceneManager.SceneForNewObjects, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, SceneData scene, Type transformType)
        {
            this.name = name;
            OwnScene = scene;
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(_transform);
            Engine.Register(this);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag set is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        internal GameObject Root => _transform.root.gameObject;

        // Messages run only for objects of a loaded, fully built scene (not for prefabs).
        internal bool IsLive => !_destroyed && Root.OwnScene != null && Root.OwnScene.Ready;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            if (!value)
            {
                foreach (Transform t in _transform.SelfAndDescendants())
                {
                    foreach (Component c in t.gameObject.ComponentList)
                    {
                        if (c is MonoBehaviour mb)
                        {
                            Coroutines.Stop(mb);
                        }
                    }
                }
            }
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    var rect = new RectTransform();
                    rect.CopyFrom(_transform);
                    _transform.Replace(rect);
                    ComponentList[ComponentList.IndexOf(_transform)] = rect;
                    rect.AttachTo(this);
                    _transform = rect;
                    return rect;
                }
                return _transform;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.requiredType) == null)
                {
                    AddComponent(required.requiredType);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Engine.Refresh(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.AttachTo(this);
            ComponentList.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in ComponentList)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in ComponentList)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (Transform t in _transform.SelfAndDescendants())
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// Only a whole name matches here, whereas Unity's Find also takes a path with '/' and
        /// walks the hierarchy by it.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
