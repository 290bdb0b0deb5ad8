/*
 * Behaviour-tree condition that succeeds while a chosen person is not dead. The person is the AI's
 * own fighter, its current target, or one looked up by _targetId. A person that cannot be found
 * counts as Failure, not an error, so the node also works as a check that the target still exists.
 * Init stores the targets manager that Update queries, and Reset returns the serialized fields to
 * their declared defaults.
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
    public class IsLife : AIConditionNode
    {
        private ITargetsManager _targetsManager;

        [FormerlySerializedAs("targetType")] [SerializeField]
        private BehaviorAIPersonTargetType _targetType = BehaviorAIPersonTargetType.Target;

        [FormerlySerializedAs("targetId")] [SerializeField, ShowIf(nameof(_targetType), BehaviorAIPersonTargetType.Person)]
        private string _targetId = string.Empty;

        /// <summary>
        /// Shows the id only for the Person case, and the enum name for the others.
        /// </summary>
        public override string Name => $"Is {(_targetType == BehaviorAIPersonTargetType.Person ? _targetId : _targetType.ToString())} life";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            // Starts as null so an enum value outside the three cases reaches the null check and
            // yields Failure instead of throwing.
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
            
            return person.IsDead() ? Status.Failure : Status.Success;
        }

        public override void Reset()
        {
            // Matches the field initialisers, so after a reset the node checks the AI's current
            // target with no id.
            _targetType = BehaviorAIPersonTargetType.Target;
            _targetId = string.Empty;
        }
    }
}
