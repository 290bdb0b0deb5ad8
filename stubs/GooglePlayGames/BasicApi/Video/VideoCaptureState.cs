// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Video.VideoCaptureState: what IVideoClient reports; the game reads none of it.
namespace GooglePlayGames.BasicApi.Video
{
    public class VideoCaptureState
    {
    }
}
