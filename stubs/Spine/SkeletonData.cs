// Stand-in for Spine's Spine.SkeletonData: the animations, skins, bones and slots a skeleton is built from (filled by the host).
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public string Name { get; set; }
        public List<Animation> Animations { get; } = new List<Animation>();
        public List<Skin> Skins { get; } = new List<Skin>();
        // Bone names; slots as slot name -> the name of the bone they hang on.
        public List<string> Bones { get; } = new List<string>();
        public Dictionary<string, string> Slots { get; } = new Dictionary<string, string>();

        public Skin DefaultSkin => FindSkin("default");

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }

        public Skin FindSkin(string skinName)
        {
            return Skins.Find(s => s.Name == skinName);
        }
    }
}
