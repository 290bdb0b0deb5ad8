// Stand-in for Firebase's Firebase.Auth.IUserInfo: the provider an account is linked to.
namespace Firebase.Auth
{
    public interface IUserInfo
    {
        string ProviderId { get; }
    }
}
