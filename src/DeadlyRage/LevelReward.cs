using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// A value type, so a reward read from a level asset can be changed without touching the asset.
    /// </summary>
    [Serializable]
    public struct LevelReward
    {
        public int gold;
        public int soulStone;
        public int skull;
        public int medal;
    }
}
