/*
 * Behaviour-tree action that removes an effect from one person. Update finds the person by id and
 * checks that an Effect asset is assigned. It then walks the person's effects and calls Dispel on
 * each one whose Name equals the asset's Name.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Action/Triggers/", icon = "DispelEffect")]
    public class DispelEffect : ActionNode
    {
        [FormerlySerializedAs("effect"), SerializeField]
        private Effect _effect;

        [FormerlySerializedAs("personId"), SerializeField]
        private string _personId = String.Empty;

        private ITargetsManager _targetsManager;
        
        public override string Name => $"Dispel Effect({(_effect == null ? "None" : _effect.Name)}) on {_personId}";
        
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
            
            // The person is checked before the effect, so a missing person is reported even when
            // no effect is assigned.
            if (_effect == null) {
                return Status.Error(id, $"Field({nameof(_effect)}) is null");
            }
            
            var effects = person.GetEffects();
            for (var i = 0; i < effects.Count; i++) {
                var effect = effects[i];
                // Matching is by Name, not by reference, so every active effect with that name is
                // dispelled. Finding no match still gives Success.
                if (effect.Name == _effect.Name) {
                    effect.Dispel();
                }
            }
            return Status.Success;
        }
    }
}
