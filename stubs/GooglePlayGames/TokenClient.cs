// Stand-in for Google Play Games' GooglePlayGames.TokenClient: the token client IClientImpl creates; the game calls none of it.
namespace GooglePlayGames
{
    public interface TokenClient
    {
    }
}
