/*
 * Behaviour-tree action that turns player control on or off. Init takes the player controller from
 * the context, and each Update passes the serialized flag to it and reports Success.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Action/Triggers/", icon = "Control")]
    public class Control : ActionNode
    {
        [FormerlySerializedAs("active"), SerializeField]
        private bool _active;
        
        private IPlayerController _playerController;

        public override string Name => $"{(_active ? "Activate" : "Deactivate")} control";
        
        public override void Init(Context context)
        {
            _playerController = context.Get<IPlayerController>();
        }

        public override Status Update()
        {
            // Init must have run first, since the controller is only assigned there.
            _playerController.SetActive(_active);
            return Status.Success;
        }
    }
}
