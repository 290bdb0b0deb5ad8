// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup: an output channel known by its name; routes nothing.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
