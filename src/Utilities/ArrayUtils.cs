/*
 * Treats a null array and a zero-length array alike as empty.
 */
namespace TorvaRio.Utilities
{
    public static class ArrayUtils
    {
        public static bool IsNullOrEmpty<T>(this T[] array)
        {
            return array == null || array.Length == 0;
        }
    }
}
