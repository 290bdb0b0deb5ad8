// Stand-in for Unity's UnityEngine.AudioClip: a silent clip known by its name.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }
}
