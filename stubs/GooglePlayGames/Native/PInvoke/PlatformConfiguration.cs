// Stand-in for Google Play Games' GooglePlayGames.Native.PInvoke.PlatformConfiguration: the native platform settings IClientImpl creates; the game reads none of them.
namespace GooglePlayGames.Native.PInvoke
{
    public abstract class PlatformConfiguration
    {
    }
}
