/*
 * A tree action that attaches a configured effect to a person found by id. The effect is attached
 * as a Copy() built with the node's duration, together with a system-sourced ActionInfo that
 * allows attaching on dead persons.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "AttachEffect")]
    [System.Serializable]
    public class AttachEffect : ActionNode
    {
        [FormerlySerializedAs("personId")]
        [SerializeField] private string _personId = string.Empty;
        [FormerlySerializedAs("effect")]
        [SerializeField, Required] private Effect _effect;
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;
        public override string Name => $"Attach Effect({(_effect == null ? "None" : _effect.name)}) on {_personId}";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<TorvaRio.DeadlyRage.Combat.ITargetsManager>();
        }
        
        public override Status Update()
        {
            var person = _targetsManager.GetPerson(_personId);
            if (person == null)
            {
                return Status.Error(id, $"Person({_personId}) not found");
            }
            
            // The person is checked before the effect. When both are missing, the error reports
            // the person.
            if(_effect == null)
            {
                return Status.Error(id, $"Field(effect) is null");
            }

            // attachOnDead is true, and heavy is set as in the heal node. The source position is
            // the person's own x.
            var actionInfo = new ActionInfo()
            {
                sourcePosition = person.Position.x,
                sourceId = "System",
                actionName = "System",
                heavy = true,
                groupId = -1,
                attachOnDead = true
            };
            // The Copy(_duration, 0f) result is passed, not the serialized effect itself. Each run
            // therefore attaches a separately built effect.
            person.AttachEffect(_effect.Copy(_duration, 0f), actionInfo);
            
            return Status.Success;
        }
    }
}
