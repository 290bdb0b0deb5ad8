/*
 * Wraps native client steps: setting popup gravity for an API client pointer, building a
 * PlatformConfiguration from client settings, creating a TokenClient (optionally reset), and
 * fetching PlayerStats through a status callback.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using System;

namespace GooglePlayGames.Native
{
    internal interface IClientImpl
    {
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);
    }
}
