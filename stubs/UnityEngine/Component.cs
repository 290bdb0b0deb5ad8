// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, forwarding lookups to it.
namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        internal override string NameCore
        {
            get => _gameObject != null ? _gameObject.name : base.NameCore;
            set
            {
                if (_gameObject != null)
                {
                    _gameObject.name = value;
                }
                else
                {
                    base.NameCore = value;
                }
            }
        }

        internal void AttachTo(GameObject owner) => _gameObject = owner;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
    }
}
