/*
 * Condition that succeeds when the owning person's fury is at least _fury and fails otherwise; for
 * example, _fury 30 passes at fury 30 and fails at 29.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Condition/AI/")]
    public class IsFury : AIConditionNode
    {
        [FormerlySerializedAs("fury")]
        [SerializeField]
        private int _fury;

        public override string Name
        {
            get { return $@"Is fury >= {_fury}"; }
        }

        public override Status Update()
        {
            IPerson person = AI.Person;

            return person.Fury >= _fury ? Status.Success : Status.Failure;
        }
    }
}
