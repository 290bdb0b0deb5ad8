/*
 * Picks how a drop's direction is set: fixed, from the source's x, or toward it.
 */
namespace TorvaRio.DeadlyRage.Effects
{
    public enum DropDirectionType
    {
        FixedDirection,
        FromSourceX,
        ToSourceX,
    }
}
