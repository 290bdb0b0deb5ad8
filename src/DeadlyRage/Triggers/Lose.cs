/*
 * Behaviour-tree action that calls Lose on the combat manager taken from the context and then
 * reports Success. Every Update that runs calls Lose again.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Action/Triggers/")]
    public class Lose : ActionNode
    {
        private ICombatManager _combatManager;
        
        public override string Name => "Lose";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
        }

        public override Status Update()
        {
            _combatManager.Lose();
            return Status.Success;
        }
    }
}
