// Stand-in for Firebase's Firebase.Auth.FirebaseUser: an account id with the providers linked to it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        private readonly List<IUserInfo> _providerData = new List<IUserInfo>();

        internal FirebaseUser(string userId, string providerId)
        {
            UserId = userId;
            if (providerId != null)
            {
                _providerData.Add(new ProviderInfo(providerId));
            }
        }

        public string UserId { get; }
        public string DisplayName => "";
        public IEnumerable<IUserInfo> ProviderData => _providerData;

        // The account keeps its id; only the provider link goes.
        public Task<FirebaseUser> UnlinkAsync(string provider)
        {
            UnityEngine.Debug.Log($"[FirebaseAuth] Unlink {provider} from {UserId}");
            // A provider that is not linked is passed over and the task still succeeds in this
            // stub; Firebase fails the unlink instead.
            _providerData.RemoveAll(p => p.ProviderId == provider);
            return Task.FromResult(this);
        }

        private class ProviderInfo : IUserInfo
        {
            public ProviderInfo(string providerId)
            {
                ProviderId = providerId;
            }

            public string ProviderId { get; }
        }
    }
}
