/*
 * Behaviour-tree condition that reports Success when a chosen person has Visible set, and Failure
 * otherwise. The person is the AI's own fighter, the current target, or one found by _targetId. It
 * finds the person the same way IsLife does, and an unresolved person also counts as Failure
 * rather than an error. Init must run first so that Update has the targets manager.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Condition/AI/")]
    public class IsVisible : AIConditionNode
    {
        private ITargetsManager _targetsManager;

        [FormerlySerializedAs("targetType")] [SerializeField]
        private BehaviorAIPersonTargetType _targetType = BehaviorAIPersonTargetType.Target;

        /// <summary>
        /// Used only when _targetType is Person; for other types the inspector hides it and Update
        /// ignores it.
        /// </summary>
        [FormerlySerializedAs("targetId")] [SerializeField, ShowIf(nameof(_targetType), BehaviorAIPersonTargetType.Person)]
        private string _targetId = string.Empty;
        
        public override string Name => $"Is {(_targetType == BehaviorAIPersonTargetType.Person ? _targetId : _targetType.ToString())} visible";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }
        
        public override Status Update()
        {
            // The null start lets any enum value outside the three cases end as Failure through
            // the check below.
            IPerson person = null;
            switch (_targetType)
            {
                case BehaviorAIPersonTargetType.Self:
                    person = AI.Person;
                    break;
                case BehaviorAIPersonTargetType.Target:
                    person = _targetsManager.GetPerson(AI.TargetId);
                    break;
                case BehaviorAIPersonTargetType.Person:
                    person = _targetsManager.GetPerson(_targetId);
                    break;
            }

            if (person == null)
            {
                return Status.Failure;
            }

            return person.Visible ? Status.Success : Status.Failure;
        }
    }
}
