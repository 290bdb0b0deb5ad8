using UnityEngine;

namespace TorvaRio.Utilities
{
    /// <summary>
    /// Marks a string field that holds a scene name; the inspector offers the scenes of the build.
    /// allowEmpty lets the field stay empty.
    /// </summary>
    public class SceneNameAttribute : PropertyAttribute
    {
        public SceneNameAttribute(bool allowEmpty)
        {
        }
    }
}
