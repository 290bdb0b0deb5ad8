// Stand-in for Spine's Spine.Animation: a named animation of a given duration (seconds); it holds no timelines.
namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; }
    }
}
