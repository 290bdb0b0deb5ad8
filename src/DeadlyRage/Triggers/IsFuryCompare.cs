/*
 * Behaviour-tree condition that looks up a person by id and compares their Fury with the integer
 * _value using _compareType. It returns Success when the comparison holds, Failure when it does
 * not, and Error when the id names nobody.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Condition/Triggers/")]
    public class IsFuryCompare : ActionNode
    {
        [FormerlySerializedAs("personId"), SerializeField]
        private string _personId = string.Empty;
        
        [FormerlySerializedAs("compareType"), SerializeField]
        private CompareType _compareType;
        
        [FormerlySerializedAs("value"), SerializeField]
        private int _value;
        
        private ITargetsManager _targetsManager;
        
        public override string Name => $"Is {_personId} fury {_compareType.ToPrettyString()} {_value}";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            IPerson person = _targetsManager.GetPerson(_personId);
            // A missing person is an Error here, whereas IsPersonExist reports the same case as a
            // plain Failure.
            if (person == null) {
                return Status.Error(id, $"Person({_personId}) not found");
            }
            
            return _compareType.Compare(person.Fury, _value) ? Status.Success : Status.Failure;
        }
    }
}
