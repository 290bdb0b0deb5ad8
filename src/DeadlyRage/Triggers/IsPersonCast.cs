/*
 * Behaviour-tree condition that returns Success while IsCastSkill reports that the person with
 * _personId is casting the skill named _skillName. It returns Failure otherwise.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Condition/Triggers/")]
    public class IsPersonCast : ActionNode
    {
        [FormerlySerializedAs("personId"), SerializeField]
        private string _personId = string.Empty;
        
        [FormerlySerializedAs("skillName"), SerializeField]
        private string _skillName = string.Empty;

        private ITargetsManager _targetsManager;
        
        public override string Name => $"Is {_personId} cast {_skillName}";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            IPerson person = _targetsManager.GetPerson(_personId);
            // An unknown id gives Error, not Failure, so the tree can tell a missing person apart
            // from one who is simply not casting.
            if (person == null) {
                return Status.Error(id, $"Person({_personId}) not found");
            }

            return person.IsCastSkill(_skillName) ? Status.Success : Status.Failure;
        }
    }
}
