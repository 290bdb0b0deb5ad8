namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Scene transitions: to the main menu, to a level, and the raw multi-scene loading.
	/// </summary>
	public interface IGameManager
	{
		int TransitionNumber { get; }
		void LoadMainMenu(MainMenuInitData data);
		void LoadLevel(CombatInitData data);
		MultiSceneLoading LoadScenes(MultiSceneLoading loading);
	}
}
