// Stand-in for Unity's UnityEngine.UI.Image: records its sprite, override sprite and color. Draws nothing.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite _sprite;

        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        // Reads back the sprite shown: the override when one is set.
        public Sprite overrideSprite
        {
            get => _overrideSprite != null ? _overrideSprite : _sprite;
            set => _overrideSprite = value;
        }

        public void SetNativeSize()
        {
            var shown = overrideSprite;
            if (shown != null)
            {
                rectTransform.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
            }
        }
    }
}
