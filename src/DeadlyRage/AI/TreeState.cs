/*
 * Composite node that runs its children in order like a sequence but never finishes itself. It
 * ticks children from the current index and moves past each success within the same tick. When a
 * child fails, or all children have succeeded, it loops back to the first child on the next tick.
 * A child error is logged with the tree name and parks the index past the end, so later ticks do
 * nothing and return Running until ResetStatus or OnValidate rewinds the index to zero.
 */
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Composite/")]
    public class TreeState : CompositeNode
    {
        /// <summary>
        /// Index of the child to tick next; it is kept across ticks so a running child resumes
        /// without earlier children being ticked again.
        /// </summary>
        private int _currentChildIndex;
        
        [FormerlySerializedAs("name")] [SerializeField] private string _name = "TreeState";

        [FormerlySerializedAs("alwaysActive")] [SerializeField]
        private bool _alwaysActive;

        [FormerlySerializedAs("normal")] [SerializeField]
        private bool _normal;

        public override string Name => _name;

        public string StateName => _name;
        
        public bool Normal => _normal;

        public bool AlwaysActive => _alwaysActive;

        public override Status Update()
        {
            // Starts as Running, so an empty child list or an index already past the end simply
            // returns Running.
            var childStatus = Status.Running;
            while (_currentChildIndex < Children.Count)
            {
                var child = Children[_currentChildIndex];
                child.OnTick();
                childStatus = child.Status;
                // Each success moves on within the same tick, so several quick children can finish
                // in one Update.
                if (childStatus == StatusType.Success)
                {
                    _currentChildIndex++;
                }
                else
                {
                    break;
                }
            }

            if (childStatus == StatusType.Error)
            {
                childStatus.message += $",\nBehavior error. {Tree.name}";
                Debug.LogError(childStatus.message, Owner.UnityObject);
                // Parking the index past the end stops all children until ResetStatus or
                // OnValidate clears it.
                _currentChildIndex = Children.Count;
                return childStatus;
            }

            if (childStatus != StatusType.Running)
            {
                // A failure, or every child having succeeded, restarts from the first child on the
                // next tick.
                _currentChildIndex = 0;
            }
            
            // The node reports Running in every non-error case, so its parent never sees it
            // succeed or fail.
            return Status.Running;
        }

        public override void ResetStatus()
        {
            base.ResetStatus();
            _currentChildIndex = 0;
        }

        public override void OnValidate()
        {
            base.OnValidate();
            _currentChildIndex = 0;
        }
    }
}
