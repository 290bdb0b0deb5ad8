/*
 * Action that succeeds once the accumulated combat fixed-step time reaches _time, adding one
 * FixedDeltaTime per Update. End clears the counter so the next run starts from zero.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Action/AI/", icon = "Wait")]
    public class WaitAI : AIAction
    {
        private ICombatManager _combatManager;
        
        [FormerlySerializedAs("time")] [SerializeField]
        private float _time;

        private float _timePass;
        
        public override string Name => $"Wait {_time}";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
        }

        public override Status Update()
        {
            // Time advances per tick, not by wall clock. Example: a step of 0.25 with _time 1
            // succeeds on the fourth Update, and a _time of 0 or less succeeds on the first.
            _timePass += _combatManager.FixedDeltaTime;
            return _timePass >= _time ? Status.Success : Status.Running;
        }

        public override void End()
        {
            _timePass = 0;
        }
    }
}
