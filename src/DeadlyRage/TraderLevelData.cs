using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// One trader level: the chances of item qualities in stock, the potion quality, the bonuses
    /// and enemy modifiers in percent, and the medal cost of the next level.
    /// </summary>
    [Serializable]
    public class TraderLevelData
    {
        public QualityTypeFloatPair[] qualityTypeWeights;
        public ItemQualityType potionQualityType;
        public float modifierGoldRewardPct;
        public int additionalSkulls;
        public float modifierEnemyDamagePct;
        public float modifierEnemyHpPct;
        public int upgradeCost;
    }
}
