using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// Base of every node. Holds the id, depth, tree and parent links and runs the
    /// Start/Update/End lifecycle through OnTick, keeping the last Status.
    /// </summary>
    [Serializable]
    public abstract class ActionNode
    {
        private static readonly ActionNode[] EmptyChildren = new ActionNode[0];

        [SerializeField, HideInInspector]
        protected int id;

        [SerializeField, HideInInspector]
        private int depth;

        [NonSerialized]
        private BehaviourTreeData tree;

        [NonSerialized]
        private BranchNode parent;

        [NonSerialized]
        private Status status;

        protected ActionNode()
        {
        }

        public int ID => id;

        public int Depth => depth;

        public BehaviourTreeData Tree => tree;

        /// <summary>
        /// Before the tree is initialised with an owner, the tree itself stands in as the owner.
        /// </summary>
        public ITreeOwner Owner => tree == null ? null : tree.Owner ?? tree;

        public BranchNode Parent
        {
            get => parent;
            set
            {
                parent = value;
                UpdateDepth(value);
            }
        }

        public bool IsRoot => Parent == null;

        public virtual IList<ActionNode> Children => EmptyChildren;

        public bool HasChildren => Children != null && Children.Count > 0;

        public Status Status => status;

        public virtual string Name => GetType().Name;

        public void Init(BehaviourTreeData tree, int id)
        {
            this.tree = tree;
            if (id != -1)
                this.id = id;
        }

        public virtual void Init(Context context)
        {
        }

        public virtual Status Start()
        {
            return Status.Ready;
        }

        public abstract Status Update();

        public virtual void End()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void OnValidate()
        {
        }

        /// <summary>
        /// Ends a node that is still running, then makes it ready for a fresh run.
        /// </summary>
        public virtual void ResetStatus()
        {
            if (status == StatusType.Running)
                End();
            status = Status.Ready;
        }

        public virtual void UpdateDepth(BranchNode parent)
        {
            depth = parent == null ? 0 : parent.Depth + 1;
        }

        public virtual bool CanHaveChildren(int count)
        {
            return false;
        }

        /// <summary>
        /// Shallow copy bound to newOwner, detached from any parent. Subclasses replace their
        /// variables and children.
        /// </summary>
        public virtual ActionNode Copy(BehaviourTreeData newOwner)
        {
            var copy = (ActionNode)MemberwiseClone();
            copy.tree = newOwner;
            copy.parent = null;
            copy.status = Status.Ready;
            return copy;
        }

        /// <summary>
        /// Start runs when the previous run is over; a result other than Ready ends the tick
        /// without Update. Status keeps the previous value while Update runs, and End follows
        /// any result but Running.
        /// </summary>
        public void OnTick()
        {
            if (status != StatusType.Running)
            {
                var started = Start();
                if (started != StatusType.Ready)
                {
                    status = started;
                    Tree?.OnNodeTick(this);
                    return;
                }
            }

            var result = Update();
            status = result;
            if (result != StatusType.Running)
                End();
            Tree?.OnNodeTick(this);
        }

        public static ActionNode CreateInstance(Type type, BehaviourTreeData tree, int id)
        {
            var node = (ActionNode)Activator.CreateInstance(type, true);
            node.Init(tree, id);
            node.Reset();
            node.OnValidate();
            return node;
        }

        public static bool IsChildOf(ActionNode node, IList<ActionNode> list)
        {
            for (var p = node.Parent; p != null; p = p.Parent)
            {
                if (list.Contains(p))
                    return true;
            }
            return false;
        }
    }
}
