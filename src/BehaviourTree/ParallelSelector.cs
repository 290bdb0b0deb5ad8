/*
 * Ticks several children in the same update and succeeds as soon as any one of them does. The
 * finished flag, set by Init, End and OnValidate, makes the next update tick every child; later
 * updates tick only children still Running or Success, so children that failed are not retried. A
 * child reporting Success or Error resets all children and its status is returned at once.
 * Otherwise the node fails when every ticked child failed and stays Running if any did not.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Composite/",
        icon = "ParallelSelector",
        description = "Similar to the Selector node, but runs all the children at once. You can use this node to run more than one running node at a time"
    )]
    public class ParallelSelector : CompositeNode
    {
        [SerializeField]
        protected string name = "ParallelSelector";

        /// <summary>
        /// True means the next Update starts a fresh pass that ticks all children.
        /// </summary>
        bool finished = false;

        public ParallelSelector()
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
                if (finished || Children[i].Status == StatusType.Running || Children[i].Status == StatusType.Success)
                {
                    Children[i].OnTick();
                    Status childStatus = Children[i].Status;
                    // Example: ticked children giving Failure then Running return Running; Failure
                    // then Failure return Failure.
                    if (childStatus != StatusType.Failure)
                    {
                        result = false;
                    }
                    if (childStatus == StatusType.Error || childStatus == StatusType.Success)
                    {
                        for (int j = 0; j < Children.Count; j++)
                        {
                            Children[j].ResetStatus();
                        }
                        return childStatus;
                    }
                }
            }

            if (finished)
            {
                // After the first pass, failed children are skipped until End or OnValidate sets
                // finished again.
                finished = false;
            }

            return result ? Status.Failure : Status.Running;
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
