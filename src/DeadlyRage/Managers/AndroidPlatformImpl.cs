/*
 * Signs the player into Firebase on Android, first through Play Games and, when that sign-in is
 * canceled or faulted, anonymously. It then reads and writes the player's save as raw JSON under
 * users/<uid> and relays changes of a shared currentSurvival node. Every long-running operation is
 * stored in _currentTask, which callers poll: AuthenticateAsync waits on it, and LoadData,
 * SaveData and LoadCurrentSurvivalData replace it, so callers must wait for IsCompleted before
 * reading GetLoadResult. _user is assigned only in SetUser, which also switches the save reference
 * and the change listener.
 */
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

namespace TorvaRio.DeadlyRage.Managers
{
	public class AndroidPlatformImpl : IAndroidPlatformManager
	{
		/// <summary>
		/// Provider ID looked for in the user's ProviderData and passed to UnlinkAsync.
		/// </summary>
		private const string PlayGamesProviderId = "playgames.google.com";

		private FirebaseAuth _auth;
		private FirebaseUser _user;

		private FirebaseDatabase _database;
		private DatabaseReference _userSaveRef;
		private DatabaseReference _currentSurvivalRef;

		private PlayGamesPlatform _playGamesPlatform;

		/// <summary>
		/// Last started operation, null until the first call sets it; each new operation replaces
		/// it, so only the latest can be polled.
		/// </summary>
		private IGameTask _currentTask;

		/// <summary>
		/// Play Games is configured before its Instance is read, and a Firebase user already signed
		/// in at startup is picked up at once, so IsAuthenticated can be true without
		/// AuthenticateAsync.
		/// </summary>
		public AndroidPlatformImpl(Context context)
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.RequestServerAuthCode(false)
				.Build();
			PlayGamesPlatform.InitializeInstance(config);
			_playGamesPlatform = PlayGamesPlatform.Instance;
			_auth = FirebaseAuth.DefaultInstance;
			_database = FirebaseDatabase.DefaultInstance;
			
			_currentSurvivalRef = _database.RootReference.Child("currentSurvival");
			SetUser(_auth.CurrentUser);
		}
		public bool IsAuthenticated => _user != null;
		public IGameTask CurrentTask => _currentTask;
		/// <summary>
		/// True only when the signed-in user has a linked provider with the Play Games ID; an
		/// anonymous user without that link gives false.
		/// </summary>
		public bool IsAuthenticatedGoogle
		{
			get
			{
				if (IsAuthenticated)
				{
					foreach (var item in _user.ProviderData)
					{
						if (item.ProviderId == PlayGamesProviderId)
						{
							return true;
						}
					}
				}
				return false;
			}
		}
		public PlayGamesPlatform PlayGamesPlatform => _playGamesPlatform;

		public event Action<string> OnCurrentSurvivalChange;

		/// <summary>
		/// Coroutine that returns at once when a user is already set; otherwise it polls each frame
		/// until Google sign-in completes, and runs and waits for anonymous sign-in only if that
		/// ended canceled or faulted.
		/// </summary>
		public IEnumerator AuthenticateAsync()
		{
			if (IsAuthenticated)
			{
				yield break;
			}
			TryGoogleAuth();
			// TryGoogleAuth leaves an uncompleted dummy until Play Games answers, so this loop
			// also covers waiting for the Play Games callback.
			while (!_currentTask.IsCompleted)
			{
				yield return null;
			}
			if (_currentTask.IsCanceled || _currentTask.IsFaulted)
			{
				TryAnonymAuth();
				while (!_currentTask.IsCompleted)
				{
					yield return null;
				}
			}
		}
		/// <summary>
		/// A pending dummy is set first so pollers wait; the Firebase step starts directly if Play
		/// Games is already signed in, otherwise only after its callback reports success.
		/// </summary>
		private void TryGoogleAuth(Action<bool> callback = null)
		{
			_currentTask = new GameTaskDummy(false, false);
			if (!_playGamesPlatform.IsAuthenticated())
			{
				_playGamesPlatform.Authenticate((bool success, string error) =>
				{
					if (!success)
					{
						// Completed and faulted, so that AuthenticateAsync moves on to anonymous
						// sign-in.
						_currentTask = new GameTaskDummy(true, true);
						Debug.Log("Authentication failed " + error);
						callback?.Invoke(false);
						return;
					}
					ContinueGoogleAuth(callback);
				});
			}
			else
			{
				ContinueGoogleAuth(callback);
			}
		}
		/// <summary>
		/// Exchanges the Play Games server auth code for a Firebase credential. The continuation
		/// runs synchronously on completion and calls SetUser before callback(true); _currentTask
		/// wraps the sign-in task itself, so its canceled or faulted state triggers the anonymous
		/// fallback.
		/// </summary>
		private void ContinueGoogleAuth(Action<bool> callback = null)
		{
			var serverAuthCode = _playGamesPlatform.GetServerAuthCode();
			var credential = PlayGamesAuthProvider.GetCredential(serverAuthCode);

			var signInTask = _auth.SignInWithCredentialAsync(credential);
			signInTask.ContinueWith(task =>
			{
				if (task.IsCanceled)
				{
					Debug.Log("SignInWithCredentialAsync was canceled.");
					callback?.Invoke(false);
					return;
				}
				if (task.IsFaulted)
				{
					Debug.LogError("SignInWithCredentialAsync encountered an error: " + task.Exception);
					Debug.LogException(task.Exception);
					callback?.Invoke(false);
					return;
				}

				SetUser(task.Result);
				callback?.Invoke(true);
			}, TaskContinuationOptions.ExecuteSynchronously);
			_currentTask = new GameTask(signInTask);
		}
		/// <summary>
		/// Same pattern as ContinueGoogleAuth without a callback; a failed anonymous sign-in is
		/// only logged and leaves the user unchanged.
		/// </summary>
		private void TryAnonymAuth()
		{
			_currentTask = new GameTaskDummy(false, false);
			var signInTask = _auth.SignInAnonymouslyAsync();
			signInTask.ContinueWith(task =>
			{
				if (task.IsCanceled)
				{
					Debug.Log("SignInAnonymouslyAsync was canceled.");
					return;
				}
				if (task.IsFaulted)
				{
					Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
					Debug.LogException(task.Exception);
					return;
				}

				SetUser(task.Result);
			}, TaskContinuationOptions.ExecuteSynchronously);
			_currentTask = new GameTask(signInTask);
		}
		/// <summary>
		/// A repeat of the same user is ignored. A non-null user gets _userSaveRef at
		/// users/&lt;UserId&gt;; null clears it, after which LoadData and SaveData cannot be used.
		/// </summary>
		private void SetUser(FirebaseUser user)
		{
			if (_user == user)
			{
				return;
			}
			_user = user;
			if (user != null)

			{
				Debug.LogFormat("User signed in successfully: {0} ({1})", user.DisplayName, user.UserId);
				_userSaveRef = _database.RootReference.Child("users").Child(user.UserId);
				// The "currentSurvival" listener stays attached only while a user is set, once
				// also when one user follows another; it is detached when the user becomes null.
				_currentSurvivalRef.ValueChanged -= CurrentSurvivalRefChange;
				_currentSurvivalRef.ValueChanged += CurrentSurvivalRefChange;
			}
			else
			{
				_userSaveRef = null;
				_currentSurvivalRef.ValueChanged -= CurrentSurvivalRefChange;
			}
		}

		/// <summary>
		/// Requires a signed-in user, since _userSaveRef is null otherwise; read the snapshot with
		/// GetLoadResult after _currentTask completes.
		/// </summary>
		public void LoadData()
		{
			_currentTask = new GameTask(_userSaveRef.GetValueAsync());
		}
		/// <summary>
		/// Valid only after LoadData or LoadCurrentSurvivalData completed successfully: after
		/// SaveData or a sign-in the cast to Task&lt;DataSnapshot&gt; yields null, and a faulted
		/// task throws on Result.
		/// </summary>
		public string GetLoadResult()
		{
			var task = _currentTask.Task as Task<DataSnapshot>;
			return task.Result.GetRawJsonValue();
		}
		/// <summary>
		/// Overwrites the whole node under users/&lt;uid&gt; with the given JSON.
		/// </summary>
		public void SaveData(string saveData)
		{
			_currentTask = new GameTask(_userSaveRef.SetRawJsonValueAsync(saveData));
		}

		public void LoadCurrentSurvivalData()
		{
			_currentTask = new GameTask(_currentSurvivalRef.GetValueAsync());
		}
		/// <summary>
		/// Passes each value of currentSurvival as raw JSON to OnCurrentSurvivalChange subscribers.
		/// </summary>
		private void CurrentSurvivalRefChange(object sender, ValueChangedEventArgs e)
		{
			OnCurrentSurvivalChange?.Invoke(e.Snapshot.GetRawJsonValue());
		}

		/// <summary>
		/// Does nothing, without invoking callback, while an operation is running. When linked, it
		/// signs out of Play Games and unlinks the provider without calling SetUser, so _user stays
		/// set; otherwise it runs Google sign-in, reporting the result through callback.
		/// </summary>
		public void ChangeAuthenticateGoogleState(Action<bool> callback)
		{
			if (_currentTask != null && !_currentTask.IsCompleted)
			{
				return;
			}
			if (IsAuthenticatedGoogle)
			{
				_playGamesPlatform.SignOut();
				var unlinkTask = _user.UnlinkAsync(PlayGamesProviderId);
				// Reports the unlink's result once its task finishes.
				unlinkTask.ContinueWith(task => callback?.Invoke(!task.IsCanceled && !task.IsFaulted), TaskContinuationOptions.ExecuteSynchronously);
				_currentTask = new GameTask(unlinkTask);
			}
			else
			{
				TryGoogleAuth(callback);
			}
		}
	}
}
