/*
 * Sets sound and music volumes, plays one-shot sounds and background music, and gates vibration.
 * Volumes are stored on a 0 to 100 scale in the progress manager and converted to decibels for the
 * mixer parameters sfxVol and musicVol; each change also copies the progress mute state to the ads
 * manager. Sounds can be played directly or by PlaySound events, whose listener is added as not
 * auto-cleared so ClearListeners on scene transitions keeps it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace TorvaRio.DeadlyRage.Managers
{
	public class AudioManager : Manager<IAudioManager>, IAudioManager
	{
		[SerializeField] private AudioMixer audioMixer;
		[SerializeField] private AudioMixerGroup soundEffectsMixerGroup;
		/// <summary>
		/// Fade curve for music changes: key 1's time is when the clip is swapped and key 2's time
		/// is when the fade ends, so it needs at least three keys.
		/// </summary>
		[SerializeField] private AnimationCurve changeMusicVolum;
		[SerializeField] private AudioSource musicAudioSource;
		[SerializeField] private AudioSource soundAudioSource;

		private IAdsManager _adsManager;
		private IProgressManager _progress;

		public AudioMixerGroup SoundEffectsMixerGroup => soundEffectsMixerGroup;

		protected override void OnInit(Context context)
		{
			_adsManager = context.Get<IAdsManager>();
			_progress = context.Get<IProgressManager>();
			IEventManager eventManager = context.Get<IEventManager>();
			eventManager.AddListener<PlaySound>(PlaySound, false);
		}

		/// <summary>
		/// Unmuting sets both volumes to 75, not to the values before muting.
		/// </summary>
		public void AudioMute(bool value)
		{
			if (value)
			{
				ChangeSoundVolume(0f);
				ChangeMusicVolume(0f);
			}
			else
			{
				ChangeSoundVolume(75f);
				ChangeMusicVolume(75f);
			}
		}
		public void ChangeSoundVolume(float value)
		{
			ChangeSoundVolume(value, false);
		}
		/// <summary>
		/// force pushes the value to the mixer even when it equals the stored volume.
		/// </summary>
		public void ChangeSoundVolume(float value, bool force)
		{
			value = Mathf.Clamp(value, 0f, 100f);
			if (_progress.SoundVolume == value && !force)
			{
				return;
			}
			_progress.SoundVolume = value;
			_adsManager.Mute = _progress.IsAudioMute;
			// Percent to decibels: 100 gives 0 dB, 50 about -6 dB, 10 gives -20 dB; 0 maps to -80
			// dB because Log10(0) is negative infinity.
			value = value == 0f ? -80f : Mathf.Log10(value / 100f) * 20f;
			audioMixer.SetFloat("sfxVol", value);
		}
		public void ChangeMusicVolume(float value)
		{
			ChangeMusicVolume(value, false);
		}
		public void ChangeMusicVolume(float value, bool force)
		{
			value = Mathf.Clamp(value, 0f, 100f);
			if (_progress.MusicVolume == value && !force)
			{
				return;
			}
			_progress.MusicVolume = value;
			_adsManager.Mute = _progress.IsAudioMute;
			value = value == 0f ? -80f : Mathf.Log10(value / 100f) * 20f;
			audioMixer.SetFloat("musicVol", value);
		}
		public void PlayBackgroundMusic(AudioClip audioClip)
		{
			StartCoroutine(ChangeMusic(audioClip));
		}
		private void PlaySound(PlaySound data)
		{
			PlaySound(data.sound);
		}
		public void PlaySound(AudioClip audioClip)
		{
			soundAudioSource.PlayOneShot(audioClip);
		}
		public void ChangeVibration(bool value)
		{
			_progress.Vibration = value;
		}
		/// <summary>
		/// Vibrates only when the player has vibration enabled.
		/// </summary>
		public void Vibrate()
		{
			if (_progress.Vibration)
			{
				Handheld.Vibrate();
			}
		}
		/// <summary>
		/// With no clip assigned, time starts at the swap point and the fade-out is skipped;
		/// otherwise the volume follows the curve down to key 1, the new clip starts, and the curve
		/// is followed up to key 2. Overlapping calls run as separate coroutines that all set the
		/// volume.
		/// </summary>
		private IEnumerator ChangeMusic(AudioClip audioClip)
		{
			float changeClipTime = changeMusicVolum.keys[1].time;
			float endTime = changeMusicVolum.keys[2].time;
			float totalTime = musicAudioSource.clip == null ? changeClipTime : 0f;
			while (totalTime < changeClipTime)
			{
				musicAudioSource.volume = changeMusicVolum.Evaluate(totalTime);
				yield return null;
				totalTime += Time.deltaTime;
			}
			musicAudioSource.clip = audioClip;
			musicAudioSource.Play();
			while (totalTime < endTime)
			{
				musicAudioSource.volume = changeMusicVolum.Evaluate(totalTime);
				yield return null;
				totalTime += Time.deltaTime;
			}
		}
	}
}
