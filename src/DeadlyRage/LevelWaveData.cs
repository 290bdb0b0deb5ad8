using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// One survival wave: multipliers for the enemies and the gold, and the reward for reaching it.
    /// </summary>
    [Serializable]
    public class LevelWaveData
    {
        public float enemyDamageMultiplier = 1;
        public float enemyHpMultiplier = 1;
        public float goldMultiplier = 1;
        public LevelReward reward;
    }
}
