// Stand-in for Spine's Spine.AnimationState: plays and queues animations per track by time alone (no mixing, no pose);
// a queued entry starts once the entry before it has played for its Delay.
using System;

namespace Spine
{
    public class AnimationState
    {
        private static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);

        private readonly SkeletonData _data;

        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public ExposedList<TrackEntry> Tracks { get; } = new ExposedList<TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < Tracks.Count ? Tracks.Items[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetEntry(new TrackEntry(trackIndex, FindAnimation(animationName), loop));
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddEntry(new TrackEntry(trackIndex, FindAnimation(animationName), loop), delay);
        }

        // An empty entry ends the track once mixDuration has passed.
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            return SetEntry(new TrackEntry(trackIndex, EmptyAnimation, false) { TrackEnd = mixDuration });
        }

        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            return AddEntry(new TrackEntry(trackIndex, EmptyAnimation, false) { TrackEnd = mixDuration }, delay);
        }

        public void Update(float delta)
        {
            for (var i = 0; i < Tracks.Count; i++)
            {
                var entry = Tracks.Items[i];
                if (entry == null)
                {
                    continue;
                }
                entry.TrackTime += delta;
                while (entry.Next != null && entry.TrackTime >= entry.Next.Delay)
                {
                    var next = entry.Next;
                    var rest = entry.TrackTime - next.Delay;
                    Tracks.Items[i] = next;
                    entry = next;
                    entry.TrackTime += rest;
                }
                if (entry.Next == null && entry.TrackTime >= entry.TrackEnd)
                {
                    Tracks.Items[i] = null;
                }
            }
        }

        private Animation FindAnimation(string animationName)
        {
            return _data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
        }

        private TrackEntry SetEntry(TrackEntry entry)
        {
            Tracks.EnsureCount(entry.TrackIndex + 1);
            Tracks.Items[entry.TrackIndex] = entry;
            return entry;
        }

        // delay <= 0 counts from the end of the entry before: its next loop end when it loops, else its duration.
        private TrackEntry AddEntry(TrackEntry entry, float delay)
        {
            var last = GetCurrent(entry.TrackIndex);
            if (last == null)
            {
                // On an empty track the entry waits out the delay before its time starts.
                entry.TrackTime = -Math.Max(0f, delay);
                return SetEntry(entry);
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            if (delay <= 0f)
            {
                var duration = last.Animation.Duration;
                if (duration <= 0f)
                {
                    delay += last.TrackTime;
                }
                else
                {
                    delay += last.Loop ? duration * (1 + (int)(last.TrackTime / duration)) : Math.Max(duration, last.TrackTime);
                }
            }
            entry.Delay = Math.Max(0f, delay);
            last.Next = entry;
            return entry;
        }
    }
}
