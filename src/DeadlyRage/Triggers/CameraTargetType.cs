/*
 * Chooses a camera target: a point, a person, or the current position.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum CameraTargetType
    {
        Point,
        Person,
        CurrentPosition
    }
}
