/*
 * Leaderboards by id: an availability check, opening one, and sending scores.
 */
namespace TorvaRio.DeadlyRage
{
	public interface ILeaderboardManager
	{
		bool IsCanUseLeaderboard();
		void OpenLeaderboard(string id);
		void SendScoreToLeaderboard(string id, int score);
	}
}
