// Stand-in for Unity's UnityEngine.UI.VertexHelper: the mesh builder handed to a graphic. Nothing draws here, so it holds no vertices.
namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }
}
