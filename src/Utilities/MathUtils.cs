namespace TorvaRio.Utilities
{
    public static class MathUtils
    {
        /// <summary>
        /// percent of value, rounded to the nearest whole number: 130% of 200 is 260.
        /// </summary>
        public static int GetPercentInt(this int value, float percent)
        {
            return UnityEngine.Mathf.RoundToInt(value * percent / 100f);
        }

        public static int GetPercentInt(this float value, float percent)
        {
            return UnityEngine.Mathf.RoundToInt(value * percent / 100f);
        }

        /// <summary>
        /// True with the given chance in percent: 0 never, 100 always.
        /// </summary>
        public static bool CalcChance(float chancePct)
        {
            return UnityEngine.Random.Range(0f, 100f) < chancePct;
        }
    }
}
