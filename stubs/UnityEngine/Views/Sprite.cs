// Stand-in for Unity's UnityEngine.Sprite: a blank image asset with a name and a size in pixels.
namespace UnityEngine
{
    public class Sprite : Object
    {
        [SerializeField] private Rect _rect;

        public Rect rect => _rect;

        // Stand-in factory for a blank sprite of the given rectangle.
        public static Sprite Create(string name, Rect rect)
        {
            return new Sprite { name = name, _rect = rect };
        }
    }
}
