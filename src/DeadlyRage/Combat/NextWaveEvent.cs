namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Starts the next wave of a survival level.
    /// </summary>
    public struct NextWaveEvent
    {
    }
}
