// Stand-in for Unity's UnityEngine.Gizmos: editor scene-view drawing; nothing is drawn here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling)
        {
        }
    }
}
