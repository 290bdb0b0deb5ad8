// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Multiplayer.TurnBasedMatch: a match handed to MatchDelegate; the game reads none of it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch
    {
    }
}
