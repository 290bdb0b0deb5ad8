/*
 * Casts any object to T, throwing InvalidCastException on a mismatched type.
 */
namespace TorvaRio.BehaviourTree
{
    public static class ObjectExtensions
    {
        public static T To<T>(this object obj)
        {
            return (T)obj;
        }
    }
}
