/*
 * Forwards logs, exceptions, custom keys and a user identifier to Firebase Crashlytics, and stores
 * the scene name from each SetContextSceneName event under the key contextSceneName. That event
 * listener is added as not auto-cleared, so it stays after ClearListeners on scene transitions.
 */
using System;
using Firebase.Crashlytics;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Managers
{
	public class CrashManager : Manager<CrashManager>
	{
		private IEventManager _eventManager;

		protected override void OnLoad(Context context)
		{
		}
		protected override void OnInit(Context context)
		{
			_eventManager = context.Get<IEventManager>();
			_eventManager.AddListener<SetContextSceneName>(SetContextSceneName, false);
		}
		private void SetContextSceneName(SetContextSceneName data)
		{
			SetKeyValue("contextSceneName", data.sceneName);
		}
		public void Log(string message)
		{
			Crashlytics.Log(message);
		}
		public void LogException(Exception exception)
		{
			Crashlytics.LogException(exception);
		}
		public void SetKeyValue(string key, string value)
		{
			Firebase.Crashlytics.Crashlytics.SetCustomKey(key, value);
		}
		public void SetUserIdentifier(string identifier)
		{
			Firebase.Crashlytics.Crashlytics.SetUserId(identifier);
		}
	}
}
