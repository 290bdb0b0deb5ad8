// Stand-in for Spine's Spine.Skin: a named set of attachments, kept as slot name -> attachment name.
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Dictionary<string, string> Attachments { get; } = new Dictionary<string, string>();

        // Copies the other skin's attachments into this one; the other's win on a shared slot.
        public void AddSkin(Skin skin)
        {
            foreach (var pair in skin.Attachments)
            {
                Attachments[pair.Key] = pair.Value;
            }
        }

        public string GetAttachment(string slotName)
        {
            return Attachments.TryGetValue(slotName, out var attachment) ? attachment : null;
        }
    }
}
