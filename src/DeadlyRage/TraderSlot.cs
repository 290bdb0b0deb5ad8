using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// One slot of the trader's stock; item is null when the slot is empty.
    /// </summary>
    public class TraderSlot
    {
        public ItemData item;
    }
}
