/*
 * Behaviour-tree condition that finds one person and compares that person's current Hp against a
 * configured threshold. The person is the AI's own fighter, its current target, or a person named
 * by id. Init must run before Update, because Update reads the targets manager that Init stores.
 * The threshold is either the raw _value or, when _percent is set, a value derived from HpMax. The
 * node returns Success or Failure from the comparison, and returns an error status instead when
 * the target or named person cannot be found.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Condition/AI/")]
    public class IsHpCompareAI : AIConditionNode
    {
        /// <summary>
        /// Set in Init from the context; Update uses it for the Target and Person cases, so Init
        /// must have run first.
        /// </summary>
        private ITargetsManager _targetsManager;

        [FormerlySerializedAs("targetType")] [SerializeField]
        private BehaviorAIPersonTargetType _targetType = BehaviorAIPersonTargetType.Target;

        /// <summary>
        /// Read only when _targetType is Person; the inspector hides it otherwise.
        /// </summary>
        [FormerlySerializedAs("personId")] [SerializeField, ShowIf(nameof(_targetType), BehaviorAIPersonTargetType.Person)]
        private string _personId = string.Empty;

        [FormerlySerializedAs("compareType")] [SerializeField]
        private CompareType _compareType;

        [FormerlySerializedAs("value")] [SerializeField]
        private int _value;

        /// <summary>
        /// When true, the threshold comes from MathUtils.GetPercentInt applied to HpMax and _value
        /// instead of _value itself.
        /// </summary>
        [FormerlySerializedAs("percent")] [SerializeField]
        private bool _percent;

        /// <summary>
        /// _personId is always printed, so for Self and Target the label shows empty parentheses.
        /// </summary>
        public override string Name =>
            $"Is {_targetType}({_personId}) hp {_compareType.ToPrettyString()} {_value}{(_percent ? "%" : string.Empty)}";
        
        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            IPerson person;
            switch (_targetType)
            {
                case BehaviorAIPersonTargetType.Self:
                    person = AI.Person;
                    break;
                case BehaviorAIPersonTargetType.Target:
                    person = _targetsManager.GetPerson(AI.TargetId);
                    if (person == null)
                    {
                        // A missing target is an error here rather than Failure, so a target
                        // should be selected before this node runs.
                        return Status.Error(id, "Target in null");
                    }
                    break;
                case BehaviorAIPersonTargetType.Person:
                    person = _targetsManager.GetPerson(_personId);
                    if (person == null)
                    {
                        return Status.Error(id, $"Person({_personId}) not found");
                    }
                    break;
                // Reached only with an enum value outside the three handled cases.
                default: throw new System.Exception();
            }

            var value = _percent ? MathUtils.GetPercentInt(person.HpMax, _value) : _value;
            // person.Hp is passed first and the threshold second, so the compare type reads as "Hp
            // <op> threshold".
            return _compareType.Compare(person.Hp, value) ? Status.Success : Status.Failure;
        }
    }
}
