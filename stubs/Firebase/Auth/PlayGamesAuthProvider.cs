// Stand-in for Firebase's Firebase.Auth.PlayGamesAuthProvider: wraps a Play Games server auth code in a Credential.
namespace Firebase.Auth
{
    public static class PlayGamesAuthProvider
    {
        public const string ProviderId = "playgames.google.com";

        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential(ProviderId, serverAuthCode);
        }
    }
}
