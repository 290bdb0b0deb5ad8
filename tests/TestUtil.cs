using System;
using System.Reflection;
using TorvaRio;
using TorvaRio.BehaviourTree;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Sets serialized fields as a scene or asset would, and builds trees with the tree's own API.
    /// </summary>
    public static class TestUtil
    {
        public static T Set<T>(this T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Get(this object target, string field)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                    return info.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static T Node<T>(this BehaviourTreeData tree, BranchNode parent = null) where T : ActionNode
        {
            var node = (T)tree.CreateNode(typeof(T));
            tree.AddElement(node, parent);
            return node;
        }

        public static Context NewContext()
        {
            Engine.Reset();
            return new GameObject("Context").AddComponent<Context>();
        }
    }
}
