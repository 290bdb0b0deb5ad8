// Stand-in for Firebase's Firebase.Auth.FirebaseAuth: no sign-in service; signing in gives a user at once, whose id is
// derived from the credential's provider and token (the same token gives the same id), or a fresh id when anonymous.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        private static FirebaseAuth _defaultInstance;

        static FirebaseAuth()
        {
            UnityEngine.Engine.Resetting += () => _defaultInstance = null;
        }

        public static FirebaseAuth DefaultInstance => _defaultInstance ??= new FirebaseAuth();

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (string.IsNullOrEmpty(credential?.Token))
            {
                return Task.FromException<FirebaseUser>(new ArgumentException("The credential has no token."));
            }
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(credential.Provider + "/" + credential.Token));
            return SignIn(new FirebaseUser(Convert.ToHexString(hash).Substring(0, 28), credential.Provider));
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return SignIn(new FirebaseUser(Guid.NewGuid().ToString("N").Substring(0, 28), null));
        }

        private Task<FirebaseUser> SignIn(FirebaseUser user)
        {
            UnityEngine.Debug.Log($"[FirebaseAuth] Signed in {user.UserId}");
            CurrentUser = user;
            return Task.FromResult(user);
        }
    }
}
