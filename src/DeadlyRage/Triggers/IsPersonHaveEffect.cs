/*
 * Behaviour-tree condition that succeeds when the person with _personId currently has an effect
 * named like the assigned Effect asset. Like IsPersonHaveItem it derives from ConditionNode, while
 * the other condition nodes in these files are ActionNodes. It reports Error for a missing person
 * or an unassigned effect.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Condition/Triggers/")]
    public class IsPersonHaveEffect : ConditionNode
    {
        [FormerlySerializedAs("personId"), SerializeField]
        private string _personId = string.Empty;

        /// <summary>
        /// Required makes the Odin inspector flag an empty field, but Update still checks for null
        /// at run time.
        /// </summary>
        [FormerlySerializedAs("effect"), SerializeField, Required]
        private Effect _effect;
        
        private ITargetsManager _targetsManager;
        
        public override string Name => $"Is {_personId} have Effect({(_effect == null ? "None" : _effect.name)})";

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
            
            if (_effect == null) {
                return Status.Error(id, "Field(effect) is null");
            }

            // The lookup is by Name, so any effect instance with that name counts, not only this
            // asset.
            Effect currentEffect = person.GetEffect(_effect.Name);
            return currentEffect != null ? Status.Success : Status.Failure;
        }
    }
}
