// Stand-in for Spine's Spine.Skeleton: bones, slots and the current skin of one skeleton instance; it poses and draws nothing.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (var boneName in data.Bones)
            {
                Bones.Add(new Bone(boneName));
            }
            foreach (var pair in data.Slots)
            {
                Slots.Add(new Slot(pair.Key, FindBone(pair.Value)));
            }
            SetSlotsToSetupPose();
        }

        public SkeletonData Data { get; }
        public List<Bone> Bones { get; } = new List<Bone>();
        public List<Slot> Slots { get; } = new List<Slot>();
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }
        public float A { get; set; } = 1f;

        public Bone FindBone(string boneName)
        {
            return Bones.Find(b => b.Name == boneName);
        }

        public Slot FindSlot(string slotName)
        {
            return Slots.Find(s => s.Name == slotName);
        }

        // The new skin's attachments replace those of the slots it covers.
        public void SetSkin(Skin newSkin)
        {
            Skin = newSkin;
            if (newSkin == null)
            {
                return;
            }
            foreach (var slot in Slots)
            {
                slot.Attachment = newSkin.GetAttachment(slot.Name) ?? slot.Attachment;
            }
        }

        // Full alpha, and each slot shows the current skin's attachment, else the default skin's.
        public void SetSlotsToSetupPose()
        {
            foreach (var slot in Slots)
            {
                slot.A = 1f;
                slot.Attachment = Skin?.GetAttachment(slot.Name) ?? Data.DefaultSkin?.GetAttachment(slot.Name);
            }
        }
    }
}
