/*
 * A tree action that changes fury for one person found by id, or for every ally or same-group
 * member for a group id. Its structure matches the armor node. ApplyImpact computes the amount for
 * each target separately, and percent mode is relative to that target's FuryMax.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ChangeFuryNode")]
    [System.Serializable]
    public class ChangeFuryNode : ActionNode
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
        /// When set, _value is read as a percentage of each target's FuryMax rather than as a flat
        /// amount.
        /// </summary>
        [FormerlySerializedAs("valuePct")]
        [SerializeField] private bool _valuePct;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;

        /// <summary>
        /// The label puts the target first, for example "Change Person(hero) fury by 50%".
        /// </summary>
        public override string Name => $"Change {_targetType}({(_targetType == ApplyHealTargetType.Person ? _personId : _groupId.ToString())}) fury by {_value}{(_valuePct ? "%" : string.Empty)}";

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
            // With _valuePct false and _value 15, each target gets ChangeFury(15). With it true,
            // the amount is GetPercentInt(FuryMax, 15) for each target. Negative values are
            // forwarded without any check.
            var value = _valuePct ? MathUtils.GetPercentInt(target.FuryMax, _value) : _value;
            target.ChangeFury(value);
        }
    }
}
