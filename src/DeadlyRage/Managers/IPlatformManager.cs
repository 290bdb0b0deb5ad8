using System;
using System.Collections;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Sign-in and the online data: the user's cloud save and the current survival event. Each
	/// load runs as CurrentTask; its JSON is read with GetLoadResult once the task completes.
	/// </summary>
	public interface IPlatformManager
	{
		bool IsAuthenticated { get; }
		IGameTask CurrentTask { get; }
		event Action<string> OnCurrentSurvivalChange;
		IEnumerator AuthenticateAsync();
		void LoadData();
		void SaveData(string saveData);
		void LoadCurrentSurvivalData();
		string GetLoadResult();
	}
}
