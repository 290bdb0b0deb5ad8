/*
 * Looks up a person by id and makes it the combat manager's Player, failing with an error status
 * when no person has that id. Both managers come from the context in Init.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class SetPlayer : ActionNode
    {
        [FormerlySerializedAs("personId")] [SerializeField] private string _personId = string.Empty;

        private ICombatManager _combatManager;
        private ITargetsManager _targetsManager;

        public override string Name => $"Set player {_personId}";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            var person = _targetsManager.GetPerson(_personId);
            if (person == null)
                return Status.Error(id, $"Person({_personId}) not found");

            // Replaces whichever person was Player before; nothing else is changed here.
            _combatManager.Player = person;
            return Status.Success;
        }
    }
}
