using System;
using System.Collections;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Level progression. CorrectData and LoadCurrentSurvival are for the start-up: the first
	/// builds the level entries of the loaded progress, the second is a loading-screen process.
	/// </summary>
	public interface ILevelManager
	{
		event Action OnLevelsProgressChange;
		void CorrectData(bool openAll = false);
		IEnumerator LoadCurrentSurvival();
		void CompleteLevel(LevelData completeLevelData);
		void FailLevel(LevelData failLevelData);
		Level GetLevel(LevelData levelData);
		Level GetFirstLevel();
		Level GetCurrentLevelOnPoint(string pointName);
		bool IsFirstLevelComplete();
		string GetCurrentLocationBack();
	}
}
