using UnityEngine;
using UnityEngine.Audio;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Music, one-shot sounds, the saved volumes and vibration.
	/// </summary>
	public interface IAudioManager
	{
		AudioMixerGroup SoundEffectsMixerGroup { get; }

		void AudioMute(bool value);
		void ChangeSoundVolume(float value);
		/// <summary>
		/// With force the volume is applied even when it equals the saved one.
		/// </summary>
		void ChangeSoundVolume(float value, bool force);
		void ChangeMusicVolume(float value);
		void ChangeMusicVolume(float value, bool force);
		void PlayBackgroundMusic(AudioClip audioClip);
		void PlaySound(AudioClip audioClip);
		void ChangeVibration(bool value);
		void Vibrate();
	}
}
