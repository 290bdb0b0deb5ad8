// Stand-in for Google Play Games' GooglePlayGames.BasicApi.PlayGamesClientConfiguration: the sign-in options made by its Builder;
// the stand-in platform signs in the same whatever is asked, so it keeps none.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
