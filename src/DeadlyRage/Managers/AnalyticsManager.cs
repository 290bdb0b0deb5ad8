/*
 * Forwards two events from the event manager to Firebase Analytics. Level completion is logged as
 * "level_complete" with the level name, and a scene-name event sets the current screen to that
 * name. Both listeners are registered in OnInit.
 */
using Firebase.Analytics;
using Firebase.Crashlytics;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Managers
{
	public class AnalyticsManager : Manager<AnalyticsManager>
	{
		private IEventManager _eventManager;
		
		protected override void OnInit(Context context)
		{
			_eventManager = context.Get<IEventManager>();
			_eventManager.AddListener<LevelComplete>(OnLevelComplete, false);
			_eventManager.AddListener<SetContextSceneName>(SetContextSceneName, false);
		}

		private void OnLevelComplete(LevelComplete data)
		{
			FirebaseAnalytics.LogEvent("level_complete", new Parameter("level_name", data.levelName));
		}
		
		private void SetContextSceneName(SetContextSceneName data)
		{
			FirebaseAnalytics.SetCurrentScreen(data.sceneName, data.sceneName);
		}
	}
}
