using Host;
using TorvaRio;
using TorvaRio.BehaviourTree;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Sets serialized fields as a scene or asset would, and builds trees with the tree's own API (through the host's kit).
    /// </summary>
    public static class TestUtil
    {
        public static T Set<T>(this T target, string field, object value) => Kit.Set(target, (field, value));

        public static object Get(this object target, string field) => Kit.Get(target, field);

        public static T Node<T>(this BehaviourTreeData tree, BranchNode parent = null) where T : ActionNode => Kit.Node<T>(tree, parent);

        public static Context NewContext()
        {
            Engine.Reset();
            return new GameObject("Context").AddComponent<Context>();
        }
    }
}
