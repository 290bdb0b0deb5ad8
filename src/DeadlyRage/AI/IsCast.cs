/*
 * Condition that checks whether a chosen person is casting a skill. _targetType selects the AI's
 * own person, the AI's current target, or a person named by _targetId. The last two are looked up
 * through the ITargetsManager taken from the context in Init, so Init must run before Update. An
 * unresolved person gives an error status. Otherwise the result is Success while that person is
 * casting and Failure when not.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Condition/AI/")]
    public class IsCast : AIAction
    {
        [FormerlySerializedAs("targetType")]
        [SerializeField]
        private BehaviorAIPersonTargetType _targetType;

        [FormerlySerializedAs("skillName")]
        [SerializeField]
        private Skill _skillName;

        
        [FormerlySerializedAs("targetId")]
        [SerializeField]
        [ShowIf("_targetType", BehaviorAIPersonTargetType.Person)]
        private string _targetId = string.Empty;

        private ITargetsManager _targetsManager;
        public override string Name
        {
            get { return $"Is {_targetType}({_targetId}) cast {(_skillName != null ? _skillName.name : "None")}"; }
        }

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
                    // The AI's current target id is resolved each Update; a null person is an
                    // error, not a failure.
                    person = _targetsManager.GetPerson(AI.TargetId);
                    if (person == null)
                    {
                        return Status.Error(id, "Target in null");
                    }
                    break;
                case BehaviorAIPersonTargetType.Person:
                    person = _targetsManager.GetPerson(_targetId);
                    if (person == null)
                    {
                        return Status.Error(id, $"Person({_targetId}) not found");
                    }
                    break;
                default:
                    // Thrown for any target type not handled above.
                    throw new Exception();
            }

            // Without a skill set, a null name is passed and any running cast counts.
            return person.IsCastSkill(_skillName != null ? _skillName.name : null) ? Status.Success : Status.Failure;
        }
    }
}
