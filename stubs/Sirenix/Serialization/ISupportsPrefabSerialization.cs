// Stand-in for Odin Serializer's Sirenix.Serialization.ISupportsPrefabSerialization: an object that exposes its SerializationData.
namespace Sirenix.Serialization
{
    public interface ISupportsPrefabSerialization
    {
        SerializationData SerializationData { get; set; }
    }
}
