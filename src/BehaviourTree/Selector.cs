/*
 * Ticks children in order, moving past a child only when it fails, and returns the first status
 * that is not Failure. currentChildIndex keeps its place across updates, so a Running child is
 * ticked again next time without ticking the ones before it; End and OnValidate rewind it to zero.
 * With no children the result is Success, and when all fail it is the last Failure.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Composite/",
        icon = "Selector",
        description = "Has an \"or\" logic. If one child succeed, then the execution is stopped and the selector returns Success. If a child fails then sequantially runs the next child. If all child fails, returns Failure"
    )]
    public class Selector : CompositeNode
    {
        [SerializeField]
        protected string name = "Selector";

        public Selector()
        {
        }

        public override string Name { get { return name; } }

        private int currentChildIndex;

        public override Status Update()
        {
            // After every child failed the index equals Count, so the next update starts over from
            // the first child.
            if (currentChildIndex >= Children.Count)
            {
                currentChildIndex = 0;
            }

            Status result = Status.Success; // If there is no child the result is success

            while (currentChildIndex < Children.Count)
            {
                Children[currentChildIndex].OnTick();
                result = Children[currentChildIndex].Status;
                if (result == StatusType.Failure)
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
