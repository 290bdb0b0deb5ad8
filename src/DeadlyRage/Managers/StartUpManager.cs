using System.Collections;
using UnityEngine.SceneManagement;

namespace TorvaRio.DeadlyRage.Managers
{
	/// <summary>
	/// Boots the game: registers the platform manager on Awake, applies the loaded progress to the
	/// managers on Init, then loads the main menu with a loading process that signs in, takes the
	/// platform's save for a new local player and loads the current survival. A game opened with
	/// several scenes at once keeps those scenes and loads no menu.
	/// </summary>
	public class StartUpManager : Manager<IStartUpManager>, IStartUpManager
	{
		private IPlatformManager _platformManager;
		private IProgressManager _progress;
		private ILevelManager _levelManager;
		private IMarketManager _marketManager;
		private IAudioManager _audioManager;
		private ILocalizationManager _localizationManager;

		protected override void OnLoad(Context context)
		{
			// LevelManager and LeaderboardManager get the platform in their Awake.
			_platformManager = new AndroidPlatformImpl(context);
			context.Set(_platformManager);
		}

		protected override void OnInit(Context context)
		{
			_progress = context.Get<IProgressManager>();
			_levelManager = context.Get<ILevelManager>();
			_marketManager = context.Get<IMarketManager>();
			_audioManager = context.Get<IAudioManager>();
			_localizationManager = context.Get<ILocalizationManager>();
			ApplyProgress();
			IGameManager gameManager = context.Get<IGameManager>();
			if (gameManager.TransitionNumber == 0 && SceneManager.sceneCount == 1)
			{
				gameManager.LoadMainMenu(new MainMenuInitData { LoadProcess = LoadProcess });
			}
		}

		protected override void OnUnload(Context context)
		{
			context.Remove(_platformManager);
		}

		/// <summary>
		/// Pushes the saved volumes and language to the engine, builds the level entries and fills
		/// the trader's stock.
		/// </summary>
		private void ApplyProgress()
		{
			_audioManager.ChangeSoundVolume(_progress.SoundVolume, true);
			_audioManager.ChangeMusicVolume(_progress.MusicVolume, true);
			_localizationManager.ChangeLanguage(_progress.Language);
			_levelManager.CorrectData();
			_marketManager.UpdateAvailableItem();
		}

		private IEnumerator LoadProcess()
		{
			yield return _platformManager.AuthenticateAsync();
			yield return _progress.LoadPlatformSave(ApplyProgress);
			yield return _levelManager.LoadCurrentSurvival();
		}
	}
}
