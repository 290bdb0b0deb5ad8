/*
 * Main menu actions: privacy consent, daily rewards, level rewards, and starting a fight with a
 * chosen level and hero.
 */
namespace TorvaRio.DeadlyRage
{
	public interface IMainMenuManager
	{
		MainMenuInitData InitData { get; }
		bool IsNeedToShowPrivacyAgreement { get; }
		void AcceptPrivacy();
		bool TryShowDailyReward(out IGameProduct product, out bool allowDoubleReward);
		void GetDailyReward();
		void GetDoubleDailyReward();
		LevelReward GetLevelReward(LevelData levelData);
		void LoadCombat(LevelData level, HeroData hero);
		bool LoadFirstCutScene();
	}
}
