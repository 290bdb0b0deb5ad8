// Stand-in for Unity's UnityEngine.CanvasRenderer: keeps the color a UI graphic is tinted with. Draws nothing.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color _color = Color.white;

        public Color GetColor()
        {
            return _color;
        }

        public void SetColor(Color color)
        {
            _color = color;
        }
    }
}
