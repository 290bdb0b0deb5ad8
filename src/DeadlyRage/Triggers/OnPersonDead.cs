/*
 * A behaviour-tree condition that waits for the death event of its configured person. Start
 * subscribes to PersonDeadEventData, the callback sets a flag when the ids match, Update reports
 * Success once the flag is set, and End unsubscribes and clears the flag.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/", icon = "OnPersonDead")]
    public class OnPersonDead : ActionNode
    {
        [FormerlySerializedAs("personId")] [SerializeField] private string _personId = string.Empty;

        private bool _dead;
        private IEventManager _eventManager;

        public override string Name => $"On {_personId} dead";

        public override void Init(Context context) => _eventManager = context.Get<IEventManager>();

        public override Status Start()
        {
            _eventManager.AddListener<PersonDeadEventData>(OnNotify, true);
            return Status.Ready;
        }
        
        public override Status Update() => _dead ? Status.Success : Status.Running;

        public override void End()
        {
            _eventManager.RemoveListener<PersonDeadEventData>(OnNotify);
            // Clearing the flag makes a later run of this node wait for a new event instead of
            // succeeding at once.
            _dead = false;
        }

        public void OnNotify(PersonDeadEventData eventData)
        {
            // Events for other persons are ignored, and a death raised before Start subscribed is
            // never seen.
            if (eventData.personId == _personId)
            {
                _dead = true;
            }
        }
    }
}
