// Stand-in for Odin Serializer's Sirenix.Serialization.SerializationData: what Odin adds to a Unity object's saved data:
// the stored members as JSON, and the Unity objects they reference, which the JSON names by index.
using System;
using System.Collections.Generic;

namespace Sirenix.Serialization
{
    [Serializable]
    public struct SerializationData
    {
        public string SerializedJson;

        public List<UnityEngine.Object> ReferencedUnityObjects;
    }
}
