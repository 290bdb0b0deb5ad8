/*
 * Ticks children in order, moving past a child only when it succeeds, and returns the first status
 * that is not Success. currentChildIndex keeps its place across updates, so a Running child is
 * ticked again next time without ticking the ones before it; End and OnValidate rewind it to zero.
 * With no children, or when all succeed, the result is Success.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Composite/",
        icon = "Sequence",
        description = "Think \"and\" logic. If all children succeed, returns Success. If one child does not succeed, then the execution is stopped and the sequence returns the status of this child"
    )]
    public class Sequence : CompositeNode
    {
        [SerializeField]
        protected string name = "Sequence";

        public Sequence()
        {
        }

        public override string Name { get { return name; } }

        private int currentChildIndex;

        public override Status Update()
        {
            // After every child succeeded the index equals Count, so the next update starts over
            // from the first child.
            if (currentChildIndex >= Children.Count)
            {
                currentChildIndex = 0;
            }

            Status result = Status.Success;

            while (currentChildIndex < Children.Count)
            {
                Children[currentChildIndex].OnTick();
                result = Children[currentChildIndex].Status;
                if (result == StatusType.Success)
                {
                    currentChildIndex++;
                }
                else
                {
                    break;
                }
            }

            return result;
        }

        public override void End()
        {
            currentChildIndex = 0;
        }

        public override void OnValidate()
        {
            base.OnValidate();
            currentChildIndex = 0;
        }
    }
}
