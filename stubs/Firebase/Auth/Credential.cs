// Stand-in for Firebase's Firebase.Auth.Credential: a provider id and the token it was given.
namespace Firebase.Auth
{
    public class Credential
    {
        internal Credential(string provider, string token)
        {
            Provider = provider;
            Token = token;
        }

        public string Provider { get; }
        internal string Token { get; }
    }
}
