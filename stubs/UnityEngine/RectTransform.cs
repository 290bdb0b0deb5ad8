// Stand-in for Unity's UnityEngine.RectTransform: a size about a centred pivot, anchored at the centre of the parent's rect
// (Unity's defaults); no layout system.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        // Every rect is centred on its pivot, so the anchor point is the origin of the parent's space.
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-_sizeDelta.x / 2f, -_sizeDelta.y / 2f, _sizeDelta.x, _sizeDelta.y);

        internal void CopyRectFrom(RectTransform other)
        {
            _sizeDelta = other._sizeDelta;
        }
    }
}
