// Stand-in for Unity's UnityEngine.Canvas: a component whose enabled flag shows or hides its UI. Renders nothing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
