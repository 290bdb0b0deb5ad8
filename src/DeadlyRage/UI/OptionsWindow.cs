/*
 * Options window that fills its controls from stored progress when shown and passes each user
 * change to the audio, localization or platform manager. Language nodes are built once at init
 * from the display names, and the page index the slider later reports picks a code from the
 * parallel language list. The language listener exists only while the window is open. The Google
 * Play toggle appears only when no exit button is shown and the platform manager is the Android
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class OptionsWindow : WindowController
	{
		[FormerlySerializedAs("soundVolumeSlider")] [SerializeField] private Slider _soundVolumeSlider;
		[FormerlySerializedAs("soundVolumePctText")] [SerializeField] private Text _soundVolumePctText;
		[FormerlySerializedAs("musicVolumeSlider")] [SerializeField] private Slider _musicVolumeSlider;
		[FormerlySerializedAs("musicVolumeSliderPctText")] [SerializeField] private Text _musicVolumeSliderPctText;
		[FormerlySerializedAs("vibration")] [SerializeField] private ToggleButton _vibration;
		[FormerlySerializedAs("languageSlider")] [SerializeField] private ScrollSnapRect _languageSlider;
		[FormerlySerializedAs("languageNodePrefab")] [SerializeField] private GameObject _languageNodePrefab;
		[FormerlySerializedAs("exitButton")] [SerializeField] private GameObject _exitButton;
		[FormerlySerializedAs("googlePlayButton")] [SerializeField] private ToggleButton _googlePlayButton;

		private List<string> _availableLanguages;
		private string[] _availableLanguageNames;
		private bool _showExit;
		private bool _closeOnExit = true;

		private IProgressManager _progress;
		private ILocalizationManager _localizationManager;
		private IAudioManager _audioManager;
		private IPlatformManager _platformManager;
		private IEventManager _eventManager;

		public bool ShowExit { set { _showExit = value; } }
		public bool CloseOnExit { set { _closeOnExit = value; } }

		public event Action OnExit;

		protected override void OnInit(Context context)
		{
			_progress = context.Get<IProgressManager>();
			_localizationManager = context.Get<ILocalizationManager>();
			_audioManager = context.Get<IAudioManager>();
			_platformManager = context.Get<IPlatformManager>();
			_eventManager = context.Get<IEventManager>();

			_availableLanguages = _localizationManager.GetAllLanguages();
			_availableLanguageNames = _localizationManager.GetAllLanguagesName();

			_languageSlider.Init();

			// One node per display name is added in order, and OnLanguageChange uses the slider's
			// page index to index _availableLanguages, so both lists must share the same order and
			// length.
			for(var i = 0; i < _availableLanguageNames.Length; i++)
			{
				var go = Instantiate(_languageNodePrefab);

				var rect = go.GetComponent<RectTransform>();
				var text = go.GetComponent<Text>();
				text.text = _availableLanguageNames[i];

				_languageSlider.AddElement(rect);
			}

			_languageSlider.Build();
		}

		protected override void ShowAction()
		{
			_soundVolumeSlider.value = _progress.SoundVolume;
			_musicVolumeSlider.value = _progress.MusicVolume;

			_vibration.Init(_progress.Vibration);

			var language = _progress.Language;

			// Moves the slider to the stored language's page; if the stored code is not in the
			// list, the page is left where it was.
			for(var i = 0; i < _availableLanguages.Count; i++)
			{
				if(_availableLanguages[i] != language)
					continue;

				_languageSlider.SetPage(i);
				break;
			}

			// Added on every show and removed in CloseAction; the _open guard in Show keeps this
			// to one subscription per open period.
			_languageSlider.OnSelectionChange.AddListener(OnLanguageChange);

			_exitButton.SetActive(_showExit);

			// Hidden first so it stays off unless the exit button is hidden and the platform
			// manager implements IAndroidPlatformManager.
			_googlePlayButton.gameObject.SetActive(false);
			if(!_showExit)
			{
				var androidPlatformManager = _platformManager as IAndroidPlatformManager;
				if(androidPlatformManager != null)
				{
					_googlePlayButton.Init(androidPlatformManager.IsAuthenticatedGoogle);
					_googlePlayButton.gameObject.SetActive(true);
				}
			}
		}

		public void Exit()
		{
			// When CloseOnExit is set, the window is closed before OnExit handlers run.
			if (_closeOnExit)
				Close();

			OnExit?.Invoke();
		}

		protected override void CloseAction()
		{
			_languageSlider.OnSelectionChange.RemoveListener(OnLanguageChange);
		}

		public void OnSoundVolumeChange(float value)
		{
			// The raw slider value is shown with a percent sign, e.g. 75 becomes "75%".
			_soundVolumePctText.text = $"{value}%";

			_audioManager.ChangeSoundVolume(value);
		}

		public void OnMusicVolumeChange(float value)
		{
			_musicVolumeSliderPctText.text = $"{value}%";

			_audioManager.ChangeMusicVolume(value);
		}

		public void OnVibrationChange(bool value)
		{
			_audioManager.ChangeVibration(value);
			_audioManager.Vibrate();
		}
		
		public void OnGooglePlayChange(bool value)
		{
			var manager = _platformManager as IAndroidPlatformManager;

			// The black screen stays up until the authentication callback. On failure, a
			// login-failed dialog appears and the toggle reverts to !value. The cast matches
			// ShowAction, which shows this button only for IAndroidPlatformManager.
			_eventManager.TriggerEvent(new ShowBlackScreenEventData());
			manager.ChangeAuthenticateGoogleState(result =>
			{
				_eventManager.TriggerEvent(new CloseBlackScreenEventData());
				
				if (!result)
				{
					_eventManager.TriggerEvent(new ShowDialogEventData()
					{
						text = "UI/Options/LoginFailed",
						okText = "UI/Ok",
						okOnly = true
					});
					_googlePlayButton.Init(!value);
				}
			});
		}

		private void OnLanguageChange(int index)
		{
			_localizationManager.ChangeLanguage(_availableLanguages[index]);
		}
	}
}
