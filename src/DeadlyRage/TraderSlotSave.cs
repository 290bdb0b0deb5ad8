using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Saved trader slot: the item asset name, empty when the slot is empty.
    /// </summary>
    [Serializable]
    public class TraderSlotSave
    {
        public string item;
    }
}
