/*
 * Removes persons from combat through the combat manager, either one person found by id or each
 * person the targets manager returns for a tag. Both managers are taken from the context in Init,
 * which must run before Update. A missing id is an error; a tag that matches nobody removes
 * nothing and still succeeds.
 */
using System;
using Sirenix.OdinInspector;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class RemovePerson : ActionNode
    {
        [FormerlySerializedAs("targetType")] [SerializeField] private RemovePersonTargetType _targetType;
        /// <summary>
        /// Two former names map older serialized data onto this field.
        /// </summary>
        [FormerlySerializedAs("targetId")] [FormerlySerializedAs("personId")] [SerializeField] [ShowIf(nameof(_targetType), RemovePersonTargetType.PersonById)] private string _targetId = string.Empty;
        [FormerlySerializedAs("targetTag")] [SerializeField] [ShowIf(nameof(_targetType), RemovePersonTargetType.PersonsByTag)] private string _targetTag = string.Empty;

        private ITargetsManager _targetsManager;
        private ICombatManager _combatManager;

        public override string Name => $"Remove {_targetType}({(_targetType == RemovePersonTargetType.PersonById ? _targetId : _targetTag)})";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _combatManager = context.Get<ICombatManager>();
        }

        public override Status Update()
        {
            switch (_targetType)
            {
                case RemovePersonTargetType.PersonById:
                    var target = _targetsManager.GetPerson(_targetId);
                    if (target == null)
                        return Status.Error(id, $"Person({_targetId}) not found");
                    _combatManager.RemovePerson(target);
                    break;
                
                case RemovePersonTargetType.PersonsByTag:
                    // The alive flag is fixed at false here, unlike the configurable flag in the
                    // count nodes.
                    var persons = _targetsManager.GetPersonsByTag(_targetTag, false);
                    foreach (var person in persons)
                    {
                        _combatManager.RemovePerson(person);
                    }
                    break;
            }
            // A target type matching neither case also reaches Success without removing anyone.
            return Status.Success;
        }
    }
}
