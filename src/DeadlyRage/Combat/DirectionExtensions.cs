using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public static class DirectionExtensions
    {
        /// <summary>
        /// The sign of the direction on the x axis: Left -1, Right 1.
        /// </summary>
        public static int GetInt(this Direction direction)
        {
            return direction == Direction.Left ? -1 : 1;
        }

        public static Direction Reverse(this Direction direction)
        {
            return direction == Direction.Left ? Direction.Right : Direction.Left;
        }

        /// <summary>
        /// A range of x offsets (x the lower bound, y the upper) given for a person facing right,
        /// mirrored for one facing left: (1, 4) becomes (-4, -1).
        /// </summary>
        public static Vector2 ReflectRange(this Direction direction, Vector2 range)
        {
            return direction == Direction.Left ? new Vector2(-range.y, -range.x) : range;
        }
    }
}
