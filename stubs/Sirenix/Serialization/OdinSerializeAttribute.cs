// Stand-in for Odin Serializer's Sirenix.Serialization.OdinSerializeAttribute: marks a field or property that UnitySerializationUtility stores.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
