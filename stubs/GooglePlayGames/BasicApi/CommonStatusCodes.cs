// Stand-in for Google Play Games' GooglePlayGames.BasicApi.CommonStatusCodes: the status type of the plugin's player-stats callback; the game reads no value.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }
}
