using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// A value type, so adding a bonus to a copy leaves the product it came from unchanged.
    /// </summary>
    [Serializable]
    public struct CurrencyData
    {
        public int gold;
        public int soulStone;
        public int skull;
        public int medal;
    }
}
