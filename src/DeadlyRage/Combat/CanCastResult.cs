namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Why a person can or cannot cast a skill now, filled by IPerson.CheckCanCast.
    /// </summary>
    public struct CanCastResult
    {
        /// <summary>
        /// The person has no skill of that name.
        /// </summary>
        public bool noFound;
        /// <summary>
        /// The skill is available and not banned; a fury shortage does not count here.
        /// </summary>
        public bool available;
        /// <summary>
        /// The person has less fury than the skill costs.
        /// </summary>
        public bool noFury;
        /// <summary>
        /// The person itself may start a cast: alive, allowed to cast, and not held by a skill that
        /// cannot be interrupted.
        /// </summary>
        public bool personCanCast;
        /// <summary>
        /// The skill's own cast condition holds.
        /// </summary>
        public bool castCondition;

        public bool Result => !noFound && available && !noFury && personCanCast && castCondition;
    }
}
