// Stand-in for Unity's UnityEngine.SerializeField: marks a private field as serialized (copied by Instantiate and JsonUtility).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }
}
