/*
 * A tree action that damages or kills one person found by id, or every person selected for a group
 * id as allies or as members of the same group. Update resolves the targets through the targets
 * manager and runs ApplyImpact on each one. A kill skips damage entirely, while plain damage is
 * sent with a system-sourced ActionInfo.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ApplyDamage")]
    [System.Serializable]
    public class ApplyDamage : ActionNode
    {
        /// <summary>
        /// This reuses ApplyHealTargetType. Person reads _personId, while Ally and Group read
        /// _groupId, which matches the field the inspector shows.
        /// </summary>
        [FormerlySerializedAs("targetType")]
        [SerializeField] private ApplyHealTargetType _targetType;
        [FormerlySerializedAs("personId")]
        [SerializeField, ShowIf("_targetType", ApplyHealTargetType.Person)] 
        private string _personId = string.Empty;
        [FormerlySerializedAs("groupId")]
        [SerializeField, HideIf("_targetType", ApplyHealTargetType.Person)] 
        private int _groupId;
        [FormerlySerializedAs("value")]
        [SerializeField] private int _value;
        [FormerlySerializedAs("kill")]
        [SerializeField] private bool _kill;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;
        /// <summary>
        /// When _kill is set, the label shows "kill" in place of the damage number, for example
        /// "Apply kill damage to Group(2)".
        /// </summary>
        public override string Name => $"Apply {(_kill ? "kill" : _value.ToString())} damage to {_targetType}({(_targetType == ApplyHealTargetType.Person ? _personId : _groupId.ToString())})";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<TorvaRio.DeadlyRage.Combat.ITargetsManager>();
        }
        
        public override Status Update()
        {
            switch (_targetType)
            {
                case ApplyHealTargetType.Person:
                    var person = _targetsManager.GetPerson(_personId);
                    if (person == null)
                    {
                        return Status.Error(id, $"Person({_personId}) not found");
                    }
                    
                    ApplyImpact(person);
                    break;
                case ApplyHealTargetType.Ally:
                    // The bounds passed are 0 and float.MaxValue, with no extra filter. The last
                    // argument is false here, whereas the heal, armor and fury nodes pass true.
                    var allies = _targetsManager.GetPersonsInZone(0, float.MaxValue, _groupId, 
                        PersonSelectType.Ally, null, false);
                    // An empty selection is not an error. Success is returned with nobody hit.
                    foreach (var target in allies)
                    {
                        ApplyImpact(target);
                    }
                    break;
                case ApplyHealTargetType.Group:
                    var group = _targetsManager.GetPersonsInZone(0, float.MaxValue, _groupId, 
                        PersonSelectType.SameGroup, null, false);
                    foreach (var target in group)
                    {
                        ApplyImpact(target);
                    }
                    break;
            }

            return Status.Success;
        }

        private void ApplyImpact(TorvaRio.DeadlyRage.Combat.IPerson target)
        {
            // A kill ignores _value completely.
            if (_kill)
            {
                // CanReborn is cleared before Dead(true) is called, so the flag is already false
                // when the death is processed.
                target.CanReborn = false;
                target.Dead(true);
            }
            else
            {
                // The source position is the target's own x, and the source and action are both
                // named "System". groupId is -1 rather than any configured group.
                var actionInfo = new ActionInfo()
                {
                    sourcePosition = target.Position.x,
                    sourceId = "System",
                    actionName = "System",
                    groupId = -1
                };
                // _value is forwarded unchanged, with no clamping. Zero or negative values pass
                // through exactly as configured.
                target.ApplyDamage(_value, actionInfo);
            }
        }
    }
}
