// Stand-in for Unity's UnityEngine.RectTransform: anchors, pivot and size worked out against the parent's rect; no layout system.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get => _anchorMin;
            set => _anchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => _anchorMax;
            set => _anchorMax = value;
        }

        public Vector2 pivot
        {
            get => _pivot;
            set => _pivot = value;
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        // The parent's rect in the parent's local space; a parent without a RectTransform counts as a zero-size point.
        private Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        private Vector2 AnchorReference
        {
            get
            {
                Rect r = ParentRect;
                float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x;
                float ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
                return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set
            {
                Vector2 p = AnchorReference + value;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Rect r = ParentRect;
                float w = r.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float h = r.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        internal void CopyRectFrom(RectTransform other)
        {
            _anchorMin = other._anchorMin;
            _anchorMax = other._anchorMax;
            _pivot = other._pivot;
            _sizeDelta = other._sizeDelta;
        }
    }
}
