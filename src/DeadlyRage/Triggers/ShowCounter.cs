/*
 * Raises a ShowCounterEventData carrying the configured icon and the integer value read against
 * the tree Owner, then succeeds in the same Update. The event manager comes from the context in
 * Init. OnValidate and Copy keep the value field non-null and separate between copies.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class ShowCounter : ActionNode
    {
        [FormerlySerializedAs("value")] [SerializeField] private IntegerVar _value;
        [FormerlySerializedAs("icon")] [SerializeField] private Sprite _icon;
        
        private IEventManager _eventManager;

        public override string Name => $"Show counter {_value.ToPrettyString()}";

        public override void Init(Context context) => _eventManager = context.Get<IEventManager>();

        public override Status Update()
        {
            _eventManager.TriggerEvent(new ShowCounterEventData()
            {
                icon = _icon,
                value = _value.GetVar(Owner)
            });
            return Status.Success;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var action = (ShowCounter)base.Copy(owner);
            // The copy gets the result of _value.Copy() rather than this node's reference.
            action._value = _value.Copy();
            return action;
        }

        public override void OnValidate()
        {
            // Falls back to an integer constant so Name, Update and Copy never see a null value
            // field.
            if (_value == null)
                _value = IntegerVar.CreateConstant();
        }
    }
}
