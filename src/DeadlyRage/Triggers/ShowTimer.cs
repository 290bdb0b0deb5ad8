/*
 * Raises a ShowTimerEventData whose time comes from a float variable read against the tree Owner,
 * then succeeds. OnValidate and Copy keep that variable non-null and separate between copied
 * nodes.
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
    public class ShowTimer : ActionNode
    {
        [FormerlySerializedAs("value")] [SerializeField] private FloatVar _value;

        private IEventManager _eventManager;

        public override string Name => $"Show timer {_value.ToPrettyString()}";

        public override void Init(Context context) => _eventManager = context.Get<IEventManager>();

        public override Status Update()
        {
            _eventManager.TriggerEvent(new ShowTimerEventData()
            {
                time = _value.IsNone ? 0 : _value.GetValue(Owner)
            });
            return Status.Success;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var action = (ShowTimer)base.Copy(owner);
            action._value = _value.Copy();
            return action;
        }

        public override void OnValidate()
        {
            // Defaults to a float constant, whereas SavePersonCount creates an empty-named
            // variable.
            if (_value == null)
                _value = FloatVar.CreateConstant();
        }
    }
}
