// Stand-in for Unity's UnityEngine.Renderer: keeps the enabled state; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled { get => _enabled; set => _enabled = value; }
    }
}
