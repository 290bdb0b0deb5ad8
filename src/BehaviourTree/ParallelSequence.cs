/*
 * Ticks several children in the same update and fails as soon as any one of them fails. The
 * finished flag, set by Init, End and OnValidate, makes the next update tick every child; later
 * updates tick only children still Running or Failure, so children that succeeded are not ticked
 * again. A child reporting Failure or Error resets all children and its status is returned at
 * once. Otherwise the node succeeds when every ticked child succeeded and stays Running if any did
 * not.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Composite/",
        icon = "ParallelSequence",
        description = "Similar to the Sequence node, but runs all the children at once. You can use this node to run more than one running (highlighted in blue) node at a time"
    )]
    public class ParallelSequence : CompositeNode
    {
        [SerializeField]
        protected string name = "ParallelSequence";

        /// <summary>
        /// True means the next Update starts a fresh pass that ticks all children.
        /// </summary>
        bool finished = false;

        public ParallelSequence()
        {
        }

        public override string Name { get { return name; } }

        public override void Init(Context context)
        {
            finished = true;
        }

        public override Status Update()
        {
            if (Children.Count == 0)
                return Status.Error(id, "Children count is 0");

            bool result = true;

            for (int i = 0; i < Children.Count; i++)
            {
                if (finished || Children[i].Status == StatusType.Running || Children[i].Status == StatusType.Failure)
                {
                    Children[i].OnTick();
                    Status childStatus = Children[i].Status;
                    // Example: ticked children giving Success then Running return Running; Success
                    // then Success return Success.
                    if (childStatus != StatusType.Success)
                    {
                        result = false;
                    }
                    if (childStatus == StatusType.Error || childStatus == StatusType.Failure)
                    {
                        foreach (ActionNode child in Children)
                        {
                            child.ResetStatus();
                        }
                        return childStatus;
                    }
                }
            }

            if (finished)
            {
                // After the first pass, succeeded children are skipped until End or OnValidate
                // sets finished again.
                finished = false;
            }

            return result ? Status.Success : Status.Running;
        }

        public override void End()
        {
            finished = true;
        }

        public override void OnValidate()
        {
            finished = true;
        }
    }
}
