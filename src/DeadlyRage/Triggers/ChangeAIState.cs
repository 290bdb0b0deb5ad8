/*
 * A tree action that looks up a person by id through the targets manager and moves that person's
 * AI to a named state. It fails with an error status only when the person is not found.
 */
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ChangeAIState")]
    [System.Serializable]
    public class ChangeAIState : ActionNode
    {
        [FormerlySerializedAs("personId")]
        [SerializeField] private string _personId = string.Empty;
        [FormerlySerializedAs("stateName")]
        [SerializeField] private string _stateName = string.Empty;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;
        public override string Name => $"Change {_personId} AI state to {_stateName}";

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

            // The state name is passed exactly as configured. An empty name is not checked here.
            person.AI.ChangeState(_stateName);
            
            return Status.Success;
        }
    }
}
