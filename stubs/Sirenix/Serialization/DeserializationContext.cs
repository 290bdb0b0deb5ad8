// Stand-in for Odin Serializer's Sirenix.Serialization.DeserializationContext: the reading context a caller may pass; every read here starts fresh, so it carries nothing.
namespace Sirenix.Serialization
{
    public sealed class DeserializationContext
    {
    }
}
