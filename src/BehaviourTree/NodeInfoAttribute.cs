/*
 * Metadata attached to node classes, at most once each: a category path, an icon name and a
 * description, each with a default.
 */
using System;

namespace TorvaRio.BehaviourTree
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class NodeInfoAttribute : Attribute
    {
        public string category = string.Empty;
        public string icon = "DefaultAsset";
        public string description = string.Empty;
    }
}
