using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Saved hero: the hero asset name and the asset names of the equipped items.
    /// </summary>
    [Serializable]
    public class HeroProgressSave
    {
        public string name;
        public string[] items;
    }
}
