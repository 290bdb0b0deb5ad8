// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: the pointer id, screen position and camera of a pointer event, set by whoever sends it.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public Camera pressEventCamera { get; set; }
    }
}
