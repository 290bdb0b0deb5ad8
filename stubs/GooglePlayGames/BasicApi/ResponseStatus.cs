// Stand-in for Google Play Games' GooglePlayGames.BasicApi.ResponseStatus: the status type of the plugin's events and video callbacks; the game reads no value.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
    }
}
