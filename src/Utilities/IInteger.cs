/*
 * Exposes one read-only int Value, so ShowCounterEventData can read a count from any source.
 */
namespace TorvaRio.Utilities
{
    public interface IInteger
    {
        int Value { get; }
    }
}
