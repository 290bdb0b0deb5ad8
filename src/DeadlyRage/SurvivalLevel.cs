/*
 * Level variant for survival that takes an id and a start time from SurvivalJson and writes the id
 * into the level save. Init resets the completion counters when the incoming id differs from the
 * stored one, so progress carries over only for the same id.
 */
using System;
using UnityEngine;
namespace TorvaRio.DeadlyRage
{
    [Serializable]
    public class SurvivalLevel : Level
    {
        public SurvivalLevel(LevelData level) : base(level)
        {
        }

        private int id;
        private long startTime;
        private readonly TimeSpanProperty timeLeft = new TimeSpanProperty(TimeSpan.Zero);

        public long StartTime => startTime;
        public Property<TimeSpan> TimeLeft => timeLeft;

        public void Init(SurvivalJson json)
        {
            startTime = json.startTime;
            
            if (json.id != id)
            {
                CompletedNumber = 0;
                CurrentCompleteQuests = 0;
            }

            id = json.id;
        }

        public override void Load(LevelProgressSave save)
        {
            base.Load(save);
            id = save.survivalId;
        }

        public override LevelProgressSave Save()
        {
            var save = base.Save();
            save.survivalId = id;
            return save;
        }
    }
}
