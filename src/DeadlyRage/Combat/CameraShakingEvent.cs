namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Asks the camera to shake, e.g. for an explosion or an earthquake.
    /// </summary>
    public struct CameraShakingEvent
    {
    }
}
