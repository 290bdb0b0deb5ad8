// Stand-in for Unity's UnityEngine.AudioSource: records the clip, volume, loop, mixer group and what it was asked to play; makes no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private AudioMixerGroup _outputAudioMixerGroup;

        private readonly List<AudioClip> _oneShots = new List<AudioClip>();
        private float _startTime = float.PositiveInfinity;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => _outputAudioMixerGroup; set => _outputAudioMixerGroup = value; }

        // Playing from the (delayed) start until the clip's length has run out, or for ever when looping.
        public bool isPlaying => _clip != null && Time.unscaledTime >= _startTime
            && (_loop || Time.unscaledTime < _startTime + _clip.length);

        // Stand-in record: every clip given to PlayOneShot, in order.
        public IReadOnlyList<AudioClip> OneShots => _oneShots;

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            _startTime = Time.unscaledTime + delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
            _oneShots.Add(clip);
        }
    }
}
