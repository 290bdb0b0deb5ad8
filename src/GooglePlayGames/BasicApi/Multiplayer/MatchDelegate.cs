/*
 * Receives a TurnBasedMatch plus a flag telling whether to launch it automatically.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
