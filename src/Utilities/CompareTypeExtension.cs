/*
 * Turns a CompareType into an integer test of a against b and into the operator text shown for it,
 * the two switches matching case for case. Any value besides the four named ones, even a number
 * cast to the enum, falls to equality in both.
 */
namespace TorvaRio.Utilities
{
    public static class CompareTypeExtension
    {
        public static bool Compare(this CompareType type, int a, int b)
        {
            switch (type)
            {
                case CompareType.More:
                    // a is the left side: More with a = 5 and b = 3 is true, with a = 3 and b = 3
                    // false.
                    return a > b;
                case CompareType.MoreAndEquals:
                    return a >= b;
                case CompareType.Less:
                    return a < b;
                case CompareType.LessAndEquals:
                    return a <= b;
                default:
                    return a == b;
            }
        }

        public static string ToPrettyString(this CompareType type)
        {
            switch (type)
            {
                case CompareType.More:
                    return ">";
                case CompareType.MoreAndEquals:
                    return ">=";
                case CompareType.Less:
                    return "<";
                case CompareType.LessAndEquals:
                    return "<=";
                default:
                    return "=";
            }
        }
    }
}
