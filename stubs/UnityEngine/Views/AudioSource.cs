// Stand-in for Unity's UnityEngine.AudioSource: records the clip, volume, loop and mixer group; makes no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private AudioMixerGroup _outputAudioMixerGroup;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => _outputAudioMixerGroup; set => _outputAudioMixerGroup = value; }

        /// <summary>
        /// Empty, as are PlayDelayed and PlayOneShot; Unity's AudioSource plays the clip.
        /// </summary>
        public void Play()
        {
        }

        public void PlayDelayed(float delay)
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
