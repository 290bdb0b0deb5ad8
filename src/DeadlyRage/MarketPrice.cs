namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// A price in game currency, or, when both amounts are zero, the store's price text.
    /// </summary>
    public struct MarketPrice
    {
        public int gold;
        public int soulStone;
        public string priceString;
    }
}
