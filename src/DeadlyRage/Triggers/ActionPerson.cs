/*
 * A tree action that makes a person, looked up by id, cast a configured skill. Update finds the
 * person through the targets manager cached by Init. It builds a CastCommand from the skill
 * asset's name and the person's current direction, then hands the command to the person.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/")]
    [System.Serializable]
    public class ActionPerson : ActionNode
    {
        [FormerlySerializedAs("personId")]
        [SerializeField] private string _personId = string.Empty;
        [FormerlySerializedAs("skillName")]
        [SerializeField, Required] private Skill _skillName;
        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;

        public override string Name => $"{_personId} cast Skill({(_skillName != null ? _skillName.name : "None")})";
        public override void Init(Context context)
        {
            _targetsManager = context.Get<TorvaRio.DeadlyRage.Combat.ITargetsManager>();
        }

        public override Status Update()
        {
            var person = _targetsManager.GetPerson(_personId);
            // The person is checked before the skill. When both are missing, the error reports the
            // missing person.
            if (person == null)
            {
                return Status.Error(id, $"Person({_personId}) not found");
            }

            if(_skillName == null)
            {
                return Status.Error(id, $"Field(skillName) is null");
            }

            // Only the skill's name goes into the command. The cast uses whichever direction the
            // person is facing at the moment the node runs.
            var command = new DeadlyRage.Combat.CastCommand()
            {
                SkillName = _skillName.name,
                Direction = person.Direction
            };
            person.ExecuteCommand(command);
            
            return Status.Success;
        }
    }
}
