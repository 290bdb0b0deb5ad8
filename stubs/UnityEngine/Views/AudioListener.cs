// Stand-in for Unity's UnityEngine.AudioListener: only its enabled state (from Behaviour) is kept; it hears nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
