// Stand-in for Spine's Spine.TrackEntry: one animation playing or queued on a track, with its time and end.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        // The track is cleared once TrackTime reaches TrackEnd and nothing is queued after it.
        public float TrackEnd { get; set; } = float.MaxValue;
        // A queued entry starts once the entry before it has played this long.
        public float Delay { get; set; }
        public TrackEntry Next { get; internal set; }
    }
}
