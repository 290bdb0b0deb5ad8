// Stand-in for Unity's UnityEngine.UI.Graphic: keeps its color; a cross-fade sets the CanvasRenderer's color at once. Draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color _color = Color.white;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        // No time passes in a view that draws nothing, so the fade ends at once.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var renderer = canvasRenderer;
            if (!useAlpha)
            {
                targetColor.a = renderer.GetColor().a;
            }
            renderer.SetColor(targetColor);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
