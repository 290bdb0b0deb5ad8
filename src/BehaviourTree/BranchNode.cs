using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// Base for nodes that own children. Subclasses choose how children are stored, and the bool
    /// methods return false when a change is refused.
    /// </summary>
    public abstract class BranchNode : ActionNode
    {
        // + Adds the specified child.
        // + Set all children.
        // + Inserts a child at the specified index.
        // + Inserts childs to the specified position.
        // + Removes the specified child.
        // + Returns true if the node contain specified child
        public abstract bool SetChildren(List<ActionNode> newChildren);

        public abstract bool Add(ActionNode child);

        public abstract bool Insert(int index, ActionNode child);

        public abstract bool InsertRange(int index, IList<ActionNode> childs);

        public abstract void Remove(ActionNode child);

        public abstract bool Contains(ActionNode child);

        protected BranchNode()
        {
        }

        /// <summary>
        /// Walks up the Parent chain starting at this node's parent, so this node itself never
        /// counts as its own ancestor.
        /// </summary>
        protected bool IsAncestor(BranchNode branch)
        {
            for (BranchNode node = Parent; node != null; node = node.Parent)
            {
                if (node == branch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Refuses null, nodes from another tree, this node itself, and any branch already above this
        /// node, because adding that branch would close a cycle.
        /// </summary>
        public virtual bool CanAddNode(ActionNode newChild)
        {
            return newChild != null
                && newChild.Tree == Tree
                && newChild != this
                && (!(newChild is BranchNode) || !IsAncestor(newChild as BranchNode))
            ;
        }

        public override ActionNode Copy(BehaviourTreeData newOwner)
        {
            ActionNode newNode = base.Copy(newOwner);
            if (newNode is BranchNode branch)
            {
                // Each child is copied with the same newOwner. A child whose Copy returns null is
                // dropped, so the clone can end up with fewer children.
                List<ActionNode> clones = new List<ActionNode>();
                for (int i = 0; i < Children.Count; i++)
                {
                    ActionNode clone = Children[i].Copy(newOwner);
                    if (clone != null)
                    {
                        clones.Add(clone);
                    }
                }
                branch.SetChildren(clones);
            }
            return newNode;
        }
    }
}
