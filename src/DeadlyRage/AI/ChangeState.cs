/*
 * Action node that, on every Update, switches the owning PersonAI to the state named in _stateName
 * and succeeds at once. The status is Success whatever ChangeState does with the name.
 */
using System;
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage.AI
{
    [Serializable]
    [NodeInfo(category = "Action/AI/")]
    public class ChangeState : AIAction
    {
        [FormerlySerializedAs("stateName")]
        [SerializeField]
        private string _stateName = string.Empty;

        public override string Name
        {
            get { return $"Change state to {_stateName}"; }
        }
        
        public override Status Update()
        {
            AI.ChangeState(_stateName);
            return Status.Success;
        }
    }
}
