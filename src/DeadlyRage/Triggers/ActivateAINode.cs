/*
 * A tree action that switches AI on or off, either for one person found by id or for every person
 * the targets manager returns for a group id. Init must cache the targets manager first. Update
 * then applies the same on/off rule to each target through ApplyToPerson.
 */
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ActivateAINode")]
    [System.Serializable]
    public class ActivateAINode : ActionNode
    {
        [FormerlySerializedAs("targetType")]
        [SerializeField] private ActivateAITarget _targetType;
        [FormerlySerializedAs("personId")]
        [SerializeField, ShowIf("_targetType", ActivateAITarget.Person)] 
        private string _personId = string.Empty;
        [FormerlySerializedAs("groupId")]
        [SerializeField, ShowIf("_targetType", ActivateAITarget.Group)] 
        private int _groupId;
        [FormerlySerializedAs("active")]
        [SerializeField] private bool _active;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;
        /// <summary>
        /// The label shows the group id for Group targets and the person id for any other target
        /// type.
        /// </summary>
        public override string Name => $"{(_active ? "Activate" : "Deactivate")} AI of {(_targetType == ActivateAITarget.Group ? $"Group {_groupId}" : _personId)}";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<TorvaRio.DeadlyRage.Combat.ITargetsManager>();
        }
        
        public override Status Update()
        {
            switch (_targetType)
            {
                case ActivateAITarget.Person:
                    var person = _targetsManager.GetPerson(_personId);
                    if (person == null)
                    {
                        return Status.Error(id, $"Person({_personId}) not found");
                    }
                    
                    ApplyToPerson(person);
                    break;
                case ActivateAITarget.Group:
                    var targets = _targetsManager.GetPersonGroup(_groupId, false);
                    // An empty group is not an error. Nothing changes and Success is still
                    // returned.
                    foreach (var target in targets)
                    {
                        ApplyToPerson(target);
                    }
                    break;
            }

            // A target type that matches neither case changes nothing and also reports Success.
            return Status.Success;
        }

        private void ApplyToPerson(DeadlyRage.Combat.IPerson person)
        {
            if (_active)
            {
                // Turning AI on goes through ResetActive rather than setting Active to true.
                // Turning it off writes Active directly.
                person.AI.ResetActive();
            }
            else
            {
                person.AI.Active = false;
            }
        }
    }
}
