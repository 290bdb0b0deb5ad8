/*
 * Receives an Invitation plus a flag telling whether it should be accepted automatically.
 */
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(
        Invitation invitation,
        bool shouldAutoAccept);
}
