/*
 * A tree action that changes armor for one person found by id, or for every ally or same-group
 * member for a group id. ApplyImpact computes the amount for each target separately. In percent
 * mode, the amount is relative to that target's ArmorMax.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ChangeArmor")]
    [System.Serializable]
    public class ChangeArmor : ActionNode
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
        /// When set, _value is read as a percentage of each target's ArmorMax rather than as a flat
        /// amount.
        /// </summary>
        [FormerlySerializedAs("valuePct")]
        [SerializeField] private bool _valuePct;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;

        /// <summary>
        /// The label puts the value before the target, for example "Change 10% armor to Ally(1)".
        /// </summary>
        public override string Name => $"Change {_value}{(_valuePct ? "%" : string.Empty)} armor to {_targetType}({(_targetType == ApplyHealTargetType.Person ? _personId : _groupId.ToString())})";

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
                    var allies = _targetsManager.GetPersonsInZone(0, float.MaxValue, _groupId, 
                        PersonSelectType.Ally, null, true);
                    foreach (var target in allies)
                    {
                        // An empty selection changes nothing and still reports Success.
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
            // With _valuePct false and _value -20, each target gets ChangeArmor(-20). With it
            // true, the amount is GetPercentInt(ArmorMax, -20), computed per target. The sign of
            // _value is not restricted here.
            var value = _valuePct ? MathUtils.GetPercentInt(target.ArmorMax, _value) : _value;
            target.ChangeArmor(value);
        }
    }
}
