/*
 * Condition, built as an action node, that succeeds when the owning person may cast the configured
 * skill now and fails when it may not.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Condition/AI/")]
    public class IsCanCast : AIAction
    {
        [FormerlySerializedAs("skillName")]
        [SerializeField]
        [Required]
        private Skill _skillName;

        public override string Name
        {
            get { return $"Is can cast {(_skillName != null ? _skillName.name : "None")}"; }
        }

        public override Status Update()
        {
            IPerson person = AI.Person;

            if (_skillName == null)
            {
                return Status.Error(id, "Field(skillName) is null");
            }
           
            CanCastResult result = person.CheckCanCast(_skillName.name);
            // noFound separates a skill the person lacks, which is an error, from a known skill
            // that just can't be cast now, which is a failure.
            if (result.noFound)
            {
                return Status.Error(id, $"Skill({_skillName.name}) not found");
            }

            return result.Result ? Status.Success : Status.Failure;
        }
    }
}
