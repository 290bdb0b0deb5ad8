namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// An object moved in fixed steps and drawn between its last two step positions.
    /// </summary>
    public interface ICanInterpolte
    {
        /// <summary>
        /// Records the position reached by the fixed step just run.
        /// </summary>
        void SaveState();
        /// <summary>
        /// Shows the object between its last two recorded positions: 0 the older, 1 the newer.
        /// </summary>
        void Interpolate(float interpolationFactor);
        /// <summary>
        /// Puts the object back on its last recorded position before the next fixed step.
        /// </summary>
        void ReturnNormalState();
    }
}
