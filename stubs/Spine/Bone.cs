// Stand-in for Spine's Spine.Bone: a named bone whose world position (skeleton space) the host may set; nothing poses it.
namespace Spine
{
    public class Bone
    {
        public Bone(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public float WorldX { get; set; }
        public float WorldY { get; set; }
    }
}
