/*
 * Decorator that ticks its child if it has one, ignores the child's result and always returns
 * newStatus.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Decorator/", icon = "Status")]
    public class SetStatus : DecoratorNode
    {
        [SerializeField]
        StatusType newStatus;

        public override string Name => "Set status " + newStatus;

        public override void Reset()
        {
            newStatus = StatusType.Success;
        }

        public override Status Update()
        {
            if (Child != null)
            {
                Child.OnTick();
            }
            // For Error, the cast yields a status with no message.
            return (Status) newStatus;
        }
    }
}
