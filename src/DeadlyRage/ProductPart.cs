using System;
using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Items a product grants besides its currency: number pieces of item.
    /// </summary>
    [Serializable]
    public class ProductPart
    {
        public ItemData item;
        public int number = 1;
    }
}
