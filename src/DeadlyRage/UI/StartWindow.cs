/*
 * Window that shows the stored mute state on its toggle, passes toggle changes to the audio
 * manager and turns button presses into navigation events.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.UI
{
	public class StartWindow : WindowController
	{
		[FormerlySerializedAs("audioMute")] [SerializeField] private ToggleButton _audioMute;

		private IProgressManager _progress;
		private IAudioManager _audioManager;

		public event Action OnLoadGame;
		public event Action OnOption;
		public event Action OnAbout;

		protected override void OnInit(Context context)
		{
			_progress = context.Get<IProgressManager>();
			_audioManager = context.Get<IAudioManager>();
		}

		protected override void ShowAction()
		{
			_audioMute.Init(_progress.IsAudioMute);
		}

		public void LoadGame()
		{
			// Each navigation method closes this window before raising its event, so handlers run
			// with this window already closed.
			Close();
			OnLoadGame?.Invoke();
		}

		public void OpenOptionsPanel()
		{
			Close();
			OnOption?.Invoke();
		}

		public void OpenAboutUsPanel()
		{
			Close();
			OnAbout?.Invoke();
		}
		
		public void ChangeSoundMute(bool mute)
		{
			_audioManager.AudioMute(mute);
		}
	}
}
