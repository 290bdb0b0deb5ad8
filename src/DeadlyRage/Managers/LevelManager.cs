/*
 * Keeps the saved per-level progress records in step with the level data assets and with the rules
 * for opening, rewarding and offering levels. CorrectData creates missing records and recomputes
 * everything; CompleteLevel and FailLevel update counters and priorities after a run, then redraw
 * which quests are available. Available quests come from a weighted random draw over open quests,
 * with at most one available quest per map point. A single current survival level, loaded from the
 * platform as JSON, counts down in Process. Change notifications are batched: while the private
 * notification property is false, OpenLevel only records a pending change, which fires once when
 * the property is set back to true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Serialization;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Managers
{
	public class LevelManager : Manager<ILevelManager>, ILevelManager
	{
		[FormerlySerializedAs("levelDataStorage"), SerializeField]
		private LevelDataStorage _levelDataStorage;

		private IProgressManager _progress;
		private IPlatformManager _platformManager;

		public event Action OnLevelsProgressChange;

		/// <summary>
		/// True outside batched updates; OpenLevel raises OnLevelsProgressChange directly only
		/// while this is set.
		/// </summary>
		private bool _levelProgressChangeNotification = true;
		/// <summary>
		/// Pending flag set by OpenLevel during a batch, so the end of the batch raises the event
		/// once however many levels were opened.
		/// </summary>
		private bool _levelProgressChange;

		private SurvivalLevel _currentSurvival;

		private bool LevelProgressChangeNotification
		{
			set
			{
				// Only a change from false to true with a pending change fires the event;
				// assigning the same value again does nothing.
				if (_levelProgressChangeNotification != value)
				{
					_levelProgressChangeNotification = value;
					if (_levelProgressChange && _levelProgressChangeNotification)
					{
						_levelProgressChange = false;
						OnLevelsProgressChange?.Invoke();
					}
				}
			}
		}

		protected override void OnLoad(Context context)
		{
			_progress = context.Get<IProgressManager>();
			_platformManager = context.Get<IPlatformManager>();
			_platformManager.OnCurrentSurvivalChange += LoadCurrentSurvivalFromJson;
		}

		protected override void Process()
		{
			// Rounds the remaining time up to whole minutes. With a 3600 s duration and a start
			// 10.5 minutes ago, 49.5 minutes remain and TimeLeft becomes 50 minutes. Once the time
			// runs out the level becomes unavailable and is no longer checked.
			if (_currentSurvival != null && _currentSurvival.Available)
			{
				TimeSpan dif = new TimeSpan(0, 0, _levelDataStorage.SurvivalLevelDuration) -
				               (DateTime.UtcNow - UnixTimeStampToDateTime(_currentSurvival.StartTime));
				if (dif.TotalSeconds > 0)
				{
					int timeMinuteLeft = Mathf.CeilToInt(Convert.ToSingle(dif.TotalMinutes));
					_currentSurvival.TimeLeft.Set(new TimeSpan(0, timeMinuteLeft, 0));
				}
				else
				{
					_currentSurvival.TimeLeft.Set(TimeSpan.Zero);
					_currentSurvival.Available = false;
				}
			}
		}

		/// <summary>
		/// Treats the stored start time as milliseconds since the Unix epoch in UTC, matching the
		/// UtcNow it is compared with.
		/// </summary>
		private static DateTime UnixTimeStampToDateTime( long unixTimeStamp )
		{
			DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0,System.DateTimeKind.Utc);
			dtDateTime = dtDateTime.AddMilliseconds( unixTimeStamp );
			return dtDateTime;
		}
		
        public void CorrectData(bool openAll = false)
		{
			// Records must exist before the updates below, because GetLevel throws for any level
			// data without a record; batching turns all openings below into a single event.
			LoadLevels();
			LevelProgressChangeNotification = false;
			UpdateOpenLevels(openAll);
			UpdatePriorityModifier();
			UpdateAvailableSurvival();
			UpdateMissingQuests();
			LevelProgressChangeNotification = true;
		}

		private void LoadLevels()
		{
			foreach (LevelData loadLevelData in _levelDataStorage.Levels)
			{
				if (loadLevelData == null) continue;
				// Existing saved records are kept; only levels missing from progress get a fresh
				// record.
				Level level = _progress.GetLevelOrNull(loadLevelData);
				if (level == null)
				{
					level = Level.CreateLevel(loadLevelData);
					_progress.Levels.Add(level);
				}
			}
		}

		private void UpdateOpenLevels(bool openAll = false)
		{
			foreach (Level level in _progress.Levels)
			{
				if (!level.Open)
				{
					// openAll bypasses the requirement check, but OpenLevel still throws for a
					// one-hero level whose hero has no progress.
					if (openAll || IsCanOpenLevel(level.Data))
					{
						OpenLevel(level);
					}
				}
			}
		}
		
		public void CompleteLevel(LevelData completeLevelData)
		{
			Level completeLevel = GetLevel(completeLevelData);
			// The count is raised before the updates below so that opening and priority modifiers
			// work from the new progress.
			completeLevel.CompletedNumber++;
			LevelProgressChangeNotification = false;
			UpdateOpenLevels();
			UpdatePriorityModifier();
			
			switch (completeLevelData.type)
			{
				case LevelType.Story:
					break;

				case LevelType.Quest:
					// A finished quest raises counters on every open level: story levels and the
					// available survival level count one more completed quest, and each open
					// quest's priority grows by CurrentPriorityStep, capped at CurrentPriorityMax.
					foreach (Level level in _progress.Levels)
					{
						if (!level.Open) continue;
						switch (level.Data.type)
						{
							case LevelType.Story:
								level.CurrentCompleteQuests++;
								break;
							case LevelType.Quest:
								level.CurrentPriority = Mathf.Min(level.CurrentPriority + _levelDataStorage.CurrentPriorityStep, _levelDataStorage.CurrentPriorityMax);
								break;
							case LevelType.Survival:
								if (level.Available) level.CurrentCompleteQuests++;
								break;
						}
					}
					// Set after the loop, which also raised this quest's priority, so the quest
					// just played drops to zero priority.
					completeLevel.CurrentPriority = 0;
					break;
				
				case LevelType.Survival:
					completeLevel.CurrentCompleteQuests = 0;
					break;
			}
			// All open quests lose availability and the draw runs again, so finishing one quest
			// reshuffles the whole offered set.
			UpdateAvailableQuests();
			UpdateAvailableSurvival();
			LevelProgressChangeNotification = true;
		}

		public void FailLevel(LevelData failLevelData)
		{
			Level failLevel = GetLevel(failLevelData);
			switch (failLevelData.type)
			{
				case LevelType.Story:
                    if (failLevelData.boss)
                    {
                        // Only failing a boss story level resets its quest counter; other story
                        // failures change nothing.
                        failLevel.CurrentCompleteQuests = 0;
					}
					break;
				case LevelType.Quest:
					// The failed quest is passed as the one to leave alone, so it stays available
					// while the others are redrawn.
					UpdateAvailableQuests(failLevel);
					break;
				default:
					// Survival and any other type are not handled here and throw.
					throw new Exception();
			}
		}

		[ContextMenu("OnChangeFromEditor")]
		private void OnChangeFromEditor()
		{
			OnLevelsProgressChange?.Invoke();
		}

		bool IsCanOpenLevel(LevelData levelData)
		{
			// Survival levels are opened only through UpdateAvailableSurvival.
			if (levelData.type == LevelType.Survival) return false;
			if (levelData.playerType == LevelPlayerType.OneHero && _progress.GetHeroProgress(levelData.hero) == null) return false;
			// Every required level must be completed; GetLevel throws if a required level has no
			// record.
			foreach (LevelData requiredLevelData in levelData.requiredCompleteLevels)
			{
				Level requiredLevel = GetLevel(requiredLevelData);
				if (!requiredLevel.Completed) return false;
			}
			return true;
		}

		public Level GetLevel(LevelData levelData)
		{
			// Records are matched to level data by reference equality on Data.
			foreach (Level level in _progress.Levels)
			{
				if (level.Data == levelData)
				{
					return level;
				}
			}
			throw new Exception($"Level {levelData} not loaded.");
		}

		private void OpenLevel(Level level)
		{
			LevelData levelData = level.Data;
			if (level.Open) throw new ArgumentException($"Can't open level {level}. It is already open.");
			if (levelData.playerType == LevelPlayerType.OneHero && _progress.GetHeroProgress(levelData.hero) == null)
				throw new ArgumentException($"Can't open level {levelData}. It is required to hero {levelData.hero} is opened.");
			level.Open = true;
			if (levelData.type == LevelType.Quest)
			{
				// A newly opened quest starts at the maximum priority.
				level.CurrentPriority = _levelDataStorage.CurrentPriorityMax;
			}
			if (_levelProgressChangeNotification)
			{
				OnLevelsProgressChange?.Invoke();
			}
			else
			{
				_levelProgressChange = true;
			}
		}

		public Level GetCurrentLevelOnPoint(string pointName)
		{
			// Choice per map point: an available survival level returns at once. Otherwise an
			// available quest wins, the last one in list order if there are several. Otherwise the
			// first open story level is used, and null is returned when nothing open sits at the
			// point.
			Level currentLevel = null;
			foreach (Level level in _progress.Levels)
			{
				LevelData levelData = level.Data;
				if (level.Open && levelData.mapPointName == pointName)
				{
					switch (levelData.type)
					{
						case LevelType.Story:
							if (currentLevel == null) currentLevel = level;
							break;
						case LevelType.Quest:
							if (level.Available) currentLevel = level;
							break;
						case LevelType.Survival:
							if (level.Available) return level;
							break;
						default:	
							throw new Exception();
					}
				}
			}

			return currentLevel;
		}

		[ContextMenu("UpdateAvailableQuests")]
		private void UpdateAvailableQuestsContext()
		{
			UpdateAvailableQuests();
		}

		private void UpdateAvailableQuests(Level leaveQuest = null)
		{
			foreach (Level level in _progress.Levels)
			{
				// leaveQuest keeps its availability; survival and story levels are untouched.
				if (level.Open && level.Data.type == LevelType.Quest && level != leaveQuest)
					level.Available = false;
			}

			UpdateMissingQuests();
		}

		private void UpdateMissingQuests()
		{
			List<Level> levels = _progress.Levels;
			// Weights are aligned by index with the progress level list; closed levels and
			// non-quests keep weight 0 and are never drawn.
			float[] questsWeights = new float[levels.Count];
			for (int ind = 0; ind < levels.Count; ind++)
			{
				Level level = levels[ind];
				if (level.Open && level.Data.type == LevelType.Quest)
					questsWeights[ind] = level.ResultPriority;
			}

			// Already available quests stay available and use up slots: with MaxQuestAvailable 3
			// and one quest already available, at most two more are drawn. An available survival
			// level also blocks quests on its map point.
			int newQuestNumber = _levelDataStorage.MaxQuestAvailable;
			foreach (Level level in levels)
			{
				if (level.Data.type == LevelType.Quest && level.Available)
				{
					SetQuestAvailable(level, questsWeights);
					newQuestNumber--;
				}
				else if (level.Data.type == LevelType.Survival && level.Available)
				{
					SetZeroWeightsMapPoint(level.Data.mapPointName, questsWeights);
				}
			}

			for (int i = 0; i < newQuestNumber; i++)
			{
				// Each drawn quest zeroes all quest weights on its map point, so no point gets two
				// quests; the loop stops early when the draw returns -1.
				int questIndForAvailable = RandomUtils.GetRandomIndexFor(questsWeights);
				if (questIndForAvailable == -1) break;
				SetQuestAvailable(levels[questIndForAvailable], questsWeights);
			}
		}

		private void SetQuestAvailable(Level quest, float[] weights)
		{
			quest.Available = true;
			SetZeroWeightsMapPoint(quest.Data.mapPointName, weights);
		}

		private void SetZeroWeightsMapPoint(string mapPointName, float[] weights)
		{
			List<Level> levels = _progress.Levels;
			//Убираем веса квестов на этой точк
			for (int ind = 0; ind < levels.Count; ind++)
			{
				Level level = levels[ind];
				LevelData data = level.Data;
				if (data.type == LevelType.Quest && data.mapPointName == mapPointName)
				{
					weights[ind] = 0;
				}
			}
		}

		private void UpdatePriorityModifier()
		{
			List<Level> levels = _progress.Levels;
			foreach (Level level in levels)
			{
				// Modifiers are rebuilt from scratch on each call, so repeated calls do not
				// accumulate.
				level.PriorityModifier = 0;
			}

			foreach (Level level in levels)
			{
				if (!level.Completed) continue;
				// Each completed level adds its listed modifiers to the target levels, so several
				// completed levels can stack on the same target.
				foreach (LevelPriorityModifier priorityModifier in level.Data.priorityModifiers)
				{
					Level priorityModifierLevel = GetLevel(priorityModifier.level);
					priorityModifierLevel.PriorityModifier += priorityModifier.modifier;
				}
			}
		}

		public IEnumerator LoadCurrentSurvival()
		{
			// Must run as a coroutine; without authentication nothing is loaded.
			if (_platformManager.IsAuthenticated)
			{
				_platformManager.LoadCurrentSurvivalData();
				float timeOut = 4f;
				//Ждем 4 секунды пока не загрузатся таблицы рекордов
				while (!_platformManager.CurrentTask.IsCompleted && timeOut > 0)
				{
					// The timeout is counted down by Time.deltaTime, once per frame while the task
					// is pending.
					timeOut -= Time.deltaTime;
					yield return null;
				}
				//если успешно загрузили обновляем данные
				if (_platformManager.CurrentTask.IsCompleted && !_platformManager.CurrentTask.IsFaulted &&
				    !_platformManager.CurrentTask.IsCanceled)
				{
					// A faulted, cancelled or timed-out load leaves the current survival
					// unchanged.
					LoadCurrentSurvivalFromJson(_platformManager.GetLoadResult());
				}
			}
		}

		private void LoadCurrentSurvivalFromJson(string json)
		{
			// Also called through OnCurrentSurvivalChange. An unknown survival name is ignored,
			// and the cast expects the record of a survival level to be a SurvivalLevel.
			SurvivalJson survivalJson = JsonUtility.FromJson<SurvivalJson>(json);
			LevelData levelData = _levelDataStorage.GetLevel(survivalJson.name);
			if (levelData != null)
			{
				_currentSurvival = (SurvivalLevel) GetLevel(levelData);
				_currentSurvival.Init(survivalJson);
				UpdateAvailableSurvival();
			}
		}

		private void UpdateAvailableSurvival()
		{
			foreach (Level level in _progress.Levels)
			{
				if (level.Data.type == LevelType.Survival)
				{
					// Only the current survival can be available, and only once the trader level
					// reaches SurvivalTraderLevel. An available survival level is opened, but Open
					// is never cleared here.
					level.Available =
						_currentSurvival != null && level == _currentSurvival &&
						_progress.TraderUpgradeLevel >= _levelDataStorage.SurvivalTraderLevel;
					if (level.Available) level.Open = true;
				}
			}
			// Raised directly regardless of the batching flag, so CorrectData and CompleteLevel
			// also fire it from here.
			OnLevelsProgressChange?.Invoke();
		}


        public bool IsFirstLevelComplete()
        {
            return GetFirstLevel().Completed;
        }

        public Level GetFirstLevel()
        {
            // The first entry of Locations counts as the first level.
            return GetLevel(_levelDataStorage.Locations[0]);
        }

		private int GetCurrentLocation()
		{
			int currentLoc = 0;
			LevelData[] locations = _levelDataStorage.Locations;
			// Keeps the highest index whose level is open, or 0 when none are open.
			for (int i = 0; i < locations.Length; ++i)
			{
				Level level = GetLevel(locations[i]);
				if (level.Open) currentLoc = i;
			}

			return currentLoc;
		}

		public string GetCurrentLocationBack()
		{
			LevelData[] locations = _levelDataStorage.Locations;
			int currentLoc = GetCurrentLocation();
			return locations[currentLoc].cutsceneName;
		}
	}
}
