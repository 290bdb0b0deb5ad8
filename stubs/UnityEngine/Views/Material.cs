// Stand-in for Unity's UnityEngine.Material: keeps its main color (white unless set).
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }
}
