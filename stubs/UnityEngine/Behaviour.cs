// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy && gameObject.IsLive
            && (!(this is MonoBehaviour mb) || mb.OnEnableCalled);
    }
}
