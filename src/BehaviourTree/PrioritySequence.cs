/*
 * Sequence that starts again from the first child on every update: children are ticked in order
 * until one does not succeed, and that child's status is returned. lastTickedIndex records which
 * child stopped the previous pass; when an earlier child now stops the pass, every child after it
 * is reset. With no children, or when all succeed, the result is Success.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Composite/",
        icon = "PrioritySequence",
        description = "Similar to the Sequence node, but always starts its execution from the first node"
    )]
    public class PrioritySequence : CompositeNode
    {
        [SerializeField]
        protected string name = "PrioritySequence";

        public PrioritySequence()
        {
        }

        public override void ResetStatus()
        {
            base.ResetStatus();
            // -1 means no child has stopped a pass yet, so the next pass can't count as
            // backtracking.
            lastTickedIndex = -1;
        }

        public override string Name { get { return name; } }

        private int lastTickedIndex;

        public override Status Update()
        {
            Status result = Status.Success;
            for (int i = 0; i < Children.Count; i++)
            {
                Children[i].OnTick();
                result = Children[i].Status;
                if (result != StatusType.Success)
                {
                    if (lastTickedIndex > i) // If backtracking, reset next childs
                    {
                        for (int j = i + 1; j < Children.Count; j++)
                        {
                            Children[j].ResetStatus();
                        }
                    }

                    lastTickedIndex = i;
                    break;
                }
            }
            return result;
        }
    }
}
