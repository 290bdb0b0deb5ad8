// Stand-in for Unity's UnityEngine.Camera: keeps its viewport; renders nothing.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Viewport in screen fractions.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
