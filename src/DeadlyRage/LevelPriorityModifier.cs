using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Added to the priority of level while the owning level is completed.
    /// </summary>
    [Serializable]
    public class LevelPriorityModifier
    {
        public LevelData level;
        public float modifier;
    }
}
