using System;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Casts the person's skill of that name toward Direction.
    /// </summary>
    public class CastCommand : PersonCommand
    {
        /// <summary>
        /// Called when the cast is dropped or the skill is interrupted.
        /// </summary>
        public Action onInterrupt;

        public string SkillName { get; set; }
        public Direction Direction { get; set; }

        public override bool IsCanExecute(IPerson person)
        {
            return person.CheckCanCast(SkillName).Result;
        }
    }
}
