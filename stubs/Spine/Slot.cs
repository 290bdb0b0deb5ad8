// Stand-in for Spine's Spine.Slot: a named slot on a bone with its alpha and the name of the attachment it shows.
namespace Spine
{
    public class Slot
    {
        public Slot(string name, Bone bone)
        {
            Name = name;
            Bone = bone;
        }

        public string Name { get; }
        public Bone Bone { get; }
        public float A { get; set; } = 1f;
        public string Attachment { get; set; }
    }
}
