/*
 * Keeps a branch node's ordered child list in step with each child's Parent link. Adding,
 * inserting or setting a child points it back at this node, and the Parent setter then recomputes
 * that child's depth. Depth updates and status resets each walk down the whole subtree.
 */
using System.Collections.Generic;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// Branch with an ordered list of children; subclasses decide how they run.
    /// </summary>
    public abstract class CompositeNode : BranchNode
    {
        /// <summary>
        /// Not serialized, so the children have to be given back through SetChildren or the add
        /// methods.
        /// </summary>
        [System.NonSerialized]
        private List<ActionNode> children = new List<ActionNode>();

        public override IList<ActionNode> Children => children;

        public override bool SetChildren(List<ActionNode> newChildren)
        {
            // A new list, so a memberwise copy never shares its children with the original.
            children = new List<ActionNode>(newChildren);
            foreach (var child in children)
                child.Parent = this;
            return true;
        }

        public override bool Add(ActionNode child)
        {
            return Insert(children.Count, child);
        }

        public override bool Insert(int index, ActionNode child)
        {
            // A child that CanAddNode rejects leaves the list untouched. An index outside 0..Count
            // makes List.Insert throw.
            if (!CanAddNode(child))
                return false;
            children.Insert(index, child);
            child.Parent = this;
            return true;
        }

        public override bool InsertRange(int index, IList<ActionNode> childs)
        {
            foreach (var child in childs)
            {
                // Every child is checked before any is inserted, so one rejection leaves the list
                // exactly as it was.
                if (!CanAddNode(child))
                    return false;
            }
            children.InsertRange(index, childs);
            foreach (var child in childs)
                child.Parent = this;
            return true;
        }

        public override void Remove(ActionNode child)
        {
            // Parent is cleared only when the child was really in the list and still points at
            // this node.
            if (children.Remove(child) && child.Parent == this)
                child.Parent = null;
        }

        public override bool Contains(ActionNode child)
        {
            return children.Contains(child);
        }

        public override bool CanHaveChildren(int count)
        {
            return true;
        }

        public override void UpdateDepth(BranchNode parent)
        {
            base.UpdateDepth(parent);
            if (children == null)
                return;
            foreach (var child in children)
                child.UpdateDepth(this);
        }

        public override void ResetStatus()
        {
            // This node is reset first, and ended if it was running, then each child in list
            // order.
            base.ResetStatus();
            foreach (var child in children)
                child.ResetStatus();
        }
    }
}
