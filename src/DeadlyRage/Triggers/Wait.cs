/*
 * Behaviour-tree action that stays Running until a set duration has built up on the combat
 * manager's fixed time step. Start reads the duration once, each Update adds one step, and End
 * clears the counter so the next run starts from zero.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/", icon = "Wait")]
    public class Wait : ActionNode
    {

        [FormerlySerializedAs("time")]
        [FormerlySerializedAs("timeF")]
        [VariableInfo(canBeFunction = true)]
        [SerializeField]
        private FloatVar _time = null;

        private float _timeValue = 0f;

        private float _timePass = 0f;

        private ICombatManager _combatManager;

        public override string Name => $"Wait {_time.ToPrettyString()}";

        public override void Init(Context context) {
            _combatManager = context.Get<ICombatManager>();
            _time.Init(Owner, context);
        }

        public override Status Start() {
            if (!_time.CanGetValue(Owner, false)) {
                return Status.Error(id, "Field(time) is invalid");
            }

            // Read once per run, so if the variable is a function, changes to it during the wait
            // have no effect.
            _timeValue = _time.GetValue(Owner);

            return Status.Ready;
        }

        public override Status Update() {
            // With a duration of 1 and FixedDeltaTime 0.02 this succeeds after about 50 updates; a
            // duration of 0 or less succeeds on the first update.
            _timePass += _combatManager.FixedDeltaTime;

            return _timePass >= _timeValue ? Status.Success : Status.Running;
        }

        public override void End() {
            _timePass = 0f;
        }

        public override ActionNode Copy(BehaviourTreeData owner) {
            var copy = (Wait)base.Copy(owner);
            copy._time = _time.Copy();
            return copy;
        }

        /// <summary>
        /// Keeps _time non-null so Init, Name and Copy can use it.
        /// </summary>
        public override void OnValidate() {
            if(_time == null)
                _time = FloatVar.CreateConstant();
        }
    }
}
