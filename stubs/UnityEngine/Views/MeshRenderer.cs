// Stand-in for Unity's UnityEngine.MeshRenderer: a Renderer that draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
