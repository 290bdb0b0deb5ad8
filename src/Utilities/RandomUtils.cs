namespace TorvaRio.Utilities
{
    public static class RandomUtils
    {
        /// <summary>
        /// A random index, each drawn with a chance in proportion to its weight: weights (1, 3)
        /// give index 1 three times out of four. -1 when no weight is above 0.
        /// </summary>
        public static int GetRandomIndexFor(float[] weights)
        {
            float sum = 0f;
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] > 0f) sum += weights[i];
            }

            if (sum <= 0f) return -1;

            float value = UnityEngine.Random.Range(0f, sum);
            int last = -1;
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] <= 0f) continue;
                last = i;
                value -= weights[i];
                if (value < 0f) return i;
            }

            // Range may return sum itself; that falls to the last weighted index.
            return last;
        }
    }
}
