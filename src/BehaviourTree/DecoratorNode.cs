/*
 * Base for branch nodes that hold at most one child. The child lives in a single field, and every
 * way of adding one (SetChildren, Add, Insert, InsertRange) passes through CanAddNode and points
 * the child's Parent at this node, while SetChildren and Remove detach the child they drop.
 * Children wraps the child in a fresh one-element array, or returns a shared empty array. The
 * default Update ticks the child and passes its status on, and UpdateDepth and ResetStatus recurse
 * into the child.
 */
using System.Collections.Generic;

namespace TorvaRio.BehaviourTree
{
    public abstract class DecoratorNode : BranchNode
    {
        /// <summary>
        /// Shared so that Children allocates nothing when there is no child.
        /// </summary>
        private static readonly ActionNode[] EmptyActionNodeArray = new ActionNode[0];

        private ActionNode child;

        protected DecoratorNode()
        {
        }

        public ActionNode Child
        {
            get
            {
                return child;
            }
        }

        public override IList<ActionNode> Children
        {
            get
            {
                // A new array on each call, so writing into it never changes the child field.
                return child != null ? new ActionNode[1] { child } : EmptyActionNodeArray;
            }
        }

        public override void UpdateDepth(BranchNode parent)
        {
            base.UpdateDepth(parent);
            if (child != null)
                child.UpdateDepth(this);
        }

        public override bool SetChildren(List<ActionNode> newChildren)
        {
            // One allowed node replaces the current child and an empty list clears it; two or more
            // nodes, or a refused one, return false and change nothing. Example: [a, b] returns
            // false.
            if (newChildren.Count == 1 && CanAddNode(newChildren[0]))
            {
                if (child != null)
                {
                    child.Parent = null;
                }
                child = newChildren[0];
                child.Parent = this;
                return true;
            }
            else if (newChildren.Count <= 0)
            {
                if (child != null)
                {
                    child.Parent = null;
                }
                child = null;
                return true;
            }
            return false;
        }

        public override bool Add(ActionNode child)
        {
            if (CanAddNode(child) && Child == null)
            {
                this.child = child;
                this.child.Parent = this;
                return true;
            }
            return false;
        }

        public override bool Insert(int index, ActionNode child)
        {
            if (index != 0)
            {
                return false;
            }

            return Add(child);
        }

        /// <summary>
        /// True only for a request of zero or one child while the slot is still empty.
        /// </summary>
        public override bool CanHaveChildren(int count)
        {
            return count <= 1 && Child == null;
        }

        /// <summary>
        /// Only a one-element list is accepted, and it then still needs index 0 and an empty slot
        /// through Insert and Add.
        /// </summary>
        public override bool InsertRange(int index, IList<ActionNode> childs)
        {
            if (childs.Count == 1)
            {
                return Insert(index, childs[0]);
            }
            return false;
        }

        public override void Remove(ActionNode child)
        {
            if (this.child == child)
            {
                this.child = null;
                // Parent is cleared only while it still points here, so a child already moved
                // under another node keeps its new parent.
                if (child != null && child.Parent == this)
                    child.Parent = null;
            }
        }

        public override bool Contains(ActionNode child)
        {
            return this.child == child;
        }

        // Generic decorator methodes

        public override Status Update()
        {
            // With no child the decorator reports an error instead of ticking.
            if (child == null)
                return Status.Error(id, "Child is null");

            Child.OnTick();
            return Child.Status;
        }

        public override void ResetStatus()
        {
            base.ResetStatus();
            if (child != null)
                child.ResetStatus();
        }
    }
}
