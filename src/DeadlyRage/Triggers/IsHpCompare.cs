/*
 * Behaviour-tree condition that compares a person's current Hp with a threshold using
 * _compareType. The threshold is _value itself, or, when _percent is set, the result of
 * MathUtils.GetPercentInt applied to HpMax and _value.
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
    public class IsHpCompare : ActionNode
    {
        [FormerlySerializedAs("personId"), SerializeField]
        private string _personId = string.Empty;
        
        [FormerlySerializedAs("compareType"), SerializeField]
        private CompareType _compareType;
        
        [FormerlySerializedAs("value"), SerializeField]
        private int _value;
        
        [FormerlySerializedAs("percent"), SerializeField]
        private bool _percent;
        
        private ITargetsManager _targetsManager;
        
        public override string Name => $"Is {_personId} hp {_compareType.ToPrettyString()} {_value}{(_percent? "%" : string.Empty)}";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            IPerson person = _targetsManager.GetPerson(_personId);
            if (person == null) {
                return Status.Error(id, $"Person({_personId}) not found");
            }

            // Percent mode reads HpMax on every Update, so a change to the maximum moves the
            // threshold too. The comparison always runs on whole numbers.
            int targetHp = _percent ? MathUtils.GetPercentInt(person.HpMax, _value) : _value;

            return _compareType.Compare(person.Hp, targetHp) ? Status.Success : Status.Failure;
        }
    }
}
