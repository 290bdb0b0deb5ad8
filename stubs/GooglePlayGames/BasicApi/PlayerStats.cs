// Stand-in for Google Play Games' GooglePlayGames.BasicApi.PlayerStats: the player statistics a plugin callback hands over; the game reads none.
namespace GooglePlayGames.BasicApi
{
    public class PlayerStats
    {
    }
}
