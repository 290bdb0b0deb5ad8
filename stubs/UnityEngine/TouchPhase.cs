// Stand-in for Unity's UnityEngine.TouchPhase: the stage of a touch.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }
}
