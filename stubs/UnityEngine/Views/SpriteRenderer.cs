// Stand-in for Unity's UnityEngine.SpriteRenderer: records the sprite; draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
    }
}
