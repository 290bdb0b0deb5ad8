// Stand-in for Unity's UnityEngine.Random: a seedable generator.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int seed) => s_random = new System.Random(seed);

        // In [0, 1], both ends included.
        public static float value => (float)(s_random.Next(0, 16777217) / 16777216.0);

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_random.Next(minInclusive, maxExclusive);
    }
}
