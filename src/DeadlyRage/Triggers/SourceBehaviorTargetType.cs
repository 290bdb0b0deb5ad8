/*
 * Chooses what a behavior acts from: a person, the camera, a point or a block.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum SourceBehaviorTargetType
    {
        Person,
        Camera,
        Point,
        Block
    }

}
