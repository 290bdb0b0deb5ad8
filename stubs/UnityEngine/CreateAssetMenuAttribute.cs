// Stand-in for Unity's UnityEngine.CreateAssetMenuAttribute: the editor's "Create" menu entry of an asset type.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }

        public string fileName { get; set; }
    }
}
