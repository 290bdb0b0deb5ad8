/*
 * A tree action that heals one person found by id, or every ally or same-group member for a group
 * id, as selected through the targets manager. ApplyImpact computes the amount for each target
 * separately. In percent mode, each target is healed relative to its own HpMax.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ApplyHeal")]
    [System.Serializable]
    public class ApplyHeal : ActionNode
    {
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
        /// <summary>
        /// When set, _value is read as a percentage of each target's HpMax rather than as a flat
        /// amount.
        /// </summary>
        [FormerlySerializedAs("valuePct")]
        [SerializeField] private bool _valuePct;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;

        /// <summary>
        /// For example, _value 25 with _valuePct set, Group type and _groupId 3 gives "Apply 25%
        /// heal to Group(3)".
        /// </summary>
        public override string Name => $"Apply {_value}{(_valuePct ? "%" : string.Empty)} heal to {_targetType}({(_targetType == ApplyHealTargetType.Person ? _personId : _groupId.ToString())})";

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
                    // The last argument is true here, unlike the damage node, which passes false.
                    var allies = _targetsManager.GetPersonsInZone(0, float.MaxValue, _groupId, 
                        PersonSelectType.Ally, null, true);
                    foreach (var target in allies)
                    {
                        // An empty selection still returns Success, with nobody healed.
                        ApplyImpact(target);
                    }
                    break;
                case ApplyHealTargetType.Group:
                    var group = _targetsManager.GetPersonsInZone(0, float.MaxValue, _groupId, 
                        PersonSelectType.SameGroup, null, true);
                    foreach (var target in group)
                    {
                        ApplyImpact(target);
                    }
                    break;
            }

            return Status.Success;
        }

        private void ApplyImpact(IPerson target)
        {
            // The heal is marked heavy and sourced as "System" at the target's own x, with groupId
            // -1.
            var actionInfo = new ActionInfo()
            {
                sourcePosition = target.Position.x,
                sourceId = "System",
                actionName = "System",
                heavy = true,
                groupId = -1
            };
            // With _valuePct false and _value 30, every target receives exactly 30. With it true,
            // each target gets GetPercentInt(HpMax, 30), so the amount differs between targets
            // with different maximums.
            var value = _valuePct ? MathUtils.GetPercentInt(target.HpMax, _value) : _value;
            target.ApplyHeal(value, actionInfo);
        }
    }
}
