// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Nearby.EndpointDetails: a found endpoint handed to IDiscoveryListener; the game reads none of it.
namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails
    {
    }
}
