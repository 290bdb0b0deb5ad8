// Stand-in for Unity's UnityEngine.Mathf: float maths helpers.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Max(float a, float b) => a > b ? a : b;

        public static int Max(int a, int b) => a > b ? a : b;

        public static float Min(float a, float b) => a < b ? a : b;

        public static int Min(int a, int b) => a < b ? a : b;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static int FloorToInt(float f) => (int)Math.Floor(f);

        // Halves go to the even number.
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Log10(float f) => (float)Math.Log10(f);

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            // This uses Math.Sign where Unity uses Mathf.Sign, so a NaN gap throws here, and equal
            // values with a negative maxDelta give current instead of Unity's current + maxDelta.
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
    }
}
