// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Video.VideoCapabilities: what IVideoClient reports; the game reads none of it.
namespace GooglePlayGames.BasicApi.Video
{
    public class VideoCapabilities
    {
    }
}
