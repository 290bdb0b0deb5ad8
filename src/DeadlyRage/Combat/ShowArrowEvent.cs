/*
 * Turns an arrow indicator on or off and gives the direction it points.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct ShowArrowEvent
    {
        public bool activate;
        public Direction direction;
    }
}
