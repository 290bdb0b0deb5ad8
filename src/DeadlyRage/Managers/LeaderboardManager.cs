/*
 * Shows and submits Google Play Games leaderboards through the Android platform implementation. If
 * the player opens a leaderboard while not signed in, it tries to sign them in first. Score
 * reports use a small retry loop: SendScoreToLeaderboard stores the id and score, and
 * ReportScoreCallback schedules RetryToReportScore after each failure until the attempt counter
 * runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Serialization;
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Managers
{
	public class LeaderboardManager : Manager<ILeaderboardManager>, ILeaderboardManager
	{
		private AndroidPlatformImpl _platformManager;
		private IEventManager _eventManager;

		private string _currentId;
		private int _currentScore;
		private int _retryTimes;

		protected override void OnInit(Context context)
		{
			// The as cast leaves this null when the platform manager is a different
			// implementation; OpenLeaderboard then returns at once and IsCanUseLeaderboard reports
			// false.
			_platformManager = context.Get<IPlatformManager>() as AndroidPlatformImpl;
			_eventManager = context.Get<IEventManager>();
		}

		public bool IsCanUseLeaderboard()
		{
			return _platformManager?.IsAuthenticatedGoogle == true;
		}

		public void OpenLeaderboard(string id)
		{
			if (_platformManager == null) return;
			if (!IsCanUseLeaderboard())
			{
				// The black screen covers the sign-in attempt and is closed in the callback
				// whatever the result.
				_eventManager.TriggerEvent<ShowBlackScreenEventData>(new ShowBlackScreenEventData());
				_platformManager.ChangeAuthenticateGoogleState(result =>
				{
					_eventManager.TriggerEvent<CloseBlackScreenEventData>(new CloseBlackScreenEventData());
					if (!result)
					{
						 _eventManager.TriggerEvent<ShowDialogEventData>(new ShowDialogEventData()
						 {
							text = "UI/Options/LoginFailed",
							okText = "UI/Ok",
							okOnly = true
						 });
					}
				});
			}
			else
			{
				_platformManager.PlayGamesPlatform.ShowLeaderboardUI(id);
			}
		}

		public void SendScoreToLeaderboard(string id, int score)
		{
			// A non-zero counter means a report is still pending, so scores sent in the meantime
			// are dropped.
			if (_retryTimes != 0) return;
			_retryTimes = 3;
			_currentId = id;
			_currentScore = score;
			_platformManager.PlayGamesPlatform.ReportScore(score, id, ReportScoreCallback);
		}

		private void ReportScoreCallback(bool result)
		{
			// Allows three attempts in all: a first failure leaves 2 and retries, a second leaves
			// 1 and retries, a third leaves 0 and stops. Any success resets the counter to 0 so
			// the next score can be sent.
			_retryTimes = result ? 0 : _retryTimes - 1;
			if (!result && _retryTimes > 0)
			{
				StartCoroutine(RetryToReportScore());
			}
		}

		private IEnumerator RetryToReportScore()
		{
			yield return new WaitForSeconds(2);
			_platformManager.PlayGamesPlatform.ReportScore(_currentScore, _currentId, ReportScoreCallback);
		}
	}
}
