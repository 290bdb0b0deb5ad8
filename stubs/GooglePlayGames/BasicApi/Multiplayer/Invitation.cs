// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Multiplayer.Invitation: a multiplayer invitation handed to InvitationReceivedDelegate; the game reads none of it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}
