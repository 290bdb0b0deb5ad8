// Stand-in for Google Play Games' GooglePlayGames.BasicApi.PlayGamesClientConfiguration: the sign-in options made by its Builder.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration(bool requestAuthCode, bool forceRefresh)
        {
            IsRequestingAuthCode = requestAuthCode;
            IsForcingRefresh = forceRefresh;
        }

        public bool IsRequestingAuthCode { get; }

        public bool IsForcingRefresh { get; }

        public class Builder
        {
            private bool _requestAuthCode;
            private bool _forceRefresh;

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                _requestAuthCode = true;
                _forceRefresh = forceRefresh;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(_requestAuthCode, _forceRefresh);
            }
        }
    }
}
