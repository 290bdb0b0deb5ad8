using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Costs shared by all items of one type and quality; upgradeCost[i] is the price of leaving
    /// upgrade level i.
    /// </summary>
    [Serializable]
    public class ItemGroupData
    {
        public ItemType itemType;
        public ItemQualityType qualityType;
        public int[] upgradeCost;
        public int additionalSellCost;
    }
}
