// Stand-in for Unity's UnityEngine.Random: numbers from a System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        // In [0, 1], both ends included.
        public static float value => (float)(s_random.Next(0, 16777217) / 16777216.0);

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_random.Next(minInclusive, maxExclusive);
    }
}
