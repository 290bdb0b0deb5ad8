/*
 * Chooses whether a behavior targets a point or a person.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum BehaviorTargetType
    {
        Point,
        Person,
    }
}
