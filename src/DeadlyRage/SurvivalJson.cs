using System;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// The current survival event as stored online: the level asset name, the event id and the
    /// start time in milliseconds since the Unix epoch (UTC).
    /// </summary>
    [Serializable]
    public class SurvivalJson
    {
        public string name;
        public int id;
        public long startTime;
    }
}
