/*
 * Carries the type and the name of a used item as an event payload.
 */
using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage.Combat
{
    public struct ItemUsedEvent
    {
        public ItemType itemType;
        public string itemName;
    }
}
